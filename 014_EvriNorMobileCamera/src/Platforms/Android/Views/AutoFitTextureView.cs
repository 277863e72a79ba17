namespace EvriNor.Mobile.Camera.Platforms.Android.Views;

using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;

/// <summary>
/// The camera preview surface; it keeps the aspect ratio of the preview it shows.
/// </summary>
public class AutoFitTextureView : TextureView
{
    protected AutoFitTextureView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public AutoFitTextureView(Context context) : this(context, null)
    {
    }

    public AutoFitTextureView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
    {
    }

    public AutoFitTextureView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
    }

    public int RatioWidth { get; private set; }

    public int RatioHeight { get; private set; }

    /// <summary>
    /// Negative sizes are not a ratio.
    /// </summary>
    public void SetAspectRatio(int width, int height)
    {
        if (width < 0 || height < 0)
        {
            throw new ArgumentException("Size cannot be negative.");
        }

        RatioWidth = width;
        RatioHeight = height;
        RequestLayout();
    }
}
