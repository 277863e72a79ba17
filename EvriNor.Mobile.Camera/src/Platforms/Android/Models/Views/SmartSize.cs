/*
 * Wraps an Android Size and records its longer and shorter sides.
 */
namespace EvriNor.Mobile.Camera.Platforms.Android.Models.Views;

using System;
using global::Android.Util;

// https://github.com/googlesamples/android-Camera2Basic/blob/2d9f80c125d7f8075549f9e5b069b8c10b8fc91a/Application/src/main/java/com/example/android/camera2basic/CameraFragment.java#L518
public class SmartSize
{
    public SmartSize(int width, int height)
    {
        this.Size = new Size(width, height);
        // Long and Short ignore orientation, so 1080x1920 and 1920x1080 both give Long 1920 and
        // Short 1080, and sizes can be compared whichever way round they are.
        this.Long = Math.Max(this.Size.Width, this.Size.Height);
        this.Short = Math.Min(this.Size.Width, this.Size.Height);
    }

    public Size Size { get; }

    public int Long { get; }

    public int Short { get; }
}
