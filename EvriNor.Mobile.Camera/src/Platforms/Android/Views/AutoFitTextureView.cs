/*
 * Provides a TextureView subclass that serves as the camera preview target, with the usual Android
 * view constructors.
 */
namespace EvriNor.Mobile.Camera.Platforms.Android.Views;

using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;

/// <summary>
/// The camera preview surface.
/// </summary>
public class AutoFitTextureView : TextureView
{
    /// <summary>
    /// The runtime uses this constructor when it wraps an existing Java instance of the view.
    /// </summary>
    protected AutoFitTextureView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    /// <summary>
    /// This chains to the attribute constructor with no attributes, which chains in turn to the
    /// full constructor with style 0.
    /// </summary>
    public AutoFitTextureView(Context context) : this(context, null)
    {
    }

    public AutoFitTextureView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
    {
    }

    public AutoFitTextureView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
    }
}
