// Stand-in for Android.Hardware.Camera2, Android.Media, Android.Provider and Android.Locations: there is
// no camera or sound on this host. The camera types exist for the app's camera code to name, and a
// camera preview shows a blank picture; a tone plays nothing; the media store has no images; a location
// is plain data.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Hardware.Camera2
{
    public enum CameraError
    {
        Device = 4
    }

    public enum FlashMode
    {
        Off = 0,
        Single = 1,
        Torch = 2
    }

    public sealed class CameraCharacteristics : Java.Lang.Object
    {
    }

    public abstract class CameraDevice : Java.Lang.Object
    {
        public abstract void Close();

        public abstract void CreateCaptureSession(IList<Surface> outputs, CameraCaptureSession.StateCallback callback, Handler handler);

        public abstract class StateCallback : Java.Lang.Object
        {
            public abstract void OnOpened(CameraDevice camera);

            public abstract void OnDisconnected(CameraDevice camera);

            public abstract void OnError(CameraDevice camera, [GeneratedEnum] CameraError error);
        }
    }

    public abstract class CameraCaptureSession : Java.Lang.Object
    {
        public abstract class StateCallback : Java.Lang.Object
        {
        }
    }
}

namespace Android.Media
{
    public class ImageReader : Java.Lang.Object
    {
        public Surface Surface { get; } = new Surface(null);
    }

    public enum Stream
    {
        Alarm = 4
    }

    public enum Tone
    {
        PropBeep2 = 28,
        CdmaAlertCallGuard = 93
    }

    public static class ThumbnailUtils
    {
        public static Android.Graphics.Bitmap ExtractThumbnail(Android.Graphics.Bitmap source, int width, int height) =>
            source == null ? null : new Android.Graphics.Bitmap(width, height);
    }

    public class ToneGenerator : Java.Lang.Object
    {
        public ToneGenerator(Stream streamType, int volume)
        {
        }

        public bool StartTone(Tone toneType) => true;

        public void Release()
        {
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string VolumeExternal = "external";

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => GetContentUri(VolumeExternal);

                public static Android.Net.Uri GetContentUri(string volumeName) => Android.Net.Uri.Parse($"content://media/{volumeName}/images/media");
            }

            public static class ImageColumns
            {
                public const string Id = "_id";
                public const string DateAdded = "date_added";
            }

            public static class Thumbnails
            {
                // The host has no media store, so there is no thumbnail, as with LoadThumbnail.
                public static Android.Graphics.Bitmap GetThumbnail(Android.Content.ContentResolver cr, long origId, ThumbnailKind kind, Android.Graphics.BitmapFactory.Options options) => null;
            }
        }
    }

    public enum ThumbnailKind
    {
        MiniKind = 1
    }
}

namespace Android.Views
{
    public class Surface : Java.Lang.Object
    {
        public Surface(Android.Graphics.SurfaceTexture surfaceTexture)
        {
        }
    }

    /// <summary>
    /// Shows no camera preview; its surface texture exists once it is on a window.
    /// </summary>
    public class TextureView : View
    {
        protected TextureView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TextureView(Android.Content.Context context) : this(context, null)
        {
        }

        public TextureView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public TextureView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public Android.Graphics.SurfaceTexture SurfaceTexture => IsAttachedToWindow ? _surfaceTexture ??= new Android.Graphics.SurfaceTexture() : null;

        /// <summary>
        /// The picture shown: no camera or renderer feeds it here, so it is blank.
        /// </summary>
        public Android.Graphics.Bitmap Bitmap => new Android.Graphics.Bitmap(Width, Height);

        private Android.Graphics.SurfaceTexture _surfaceTexture;
    }
}

namespace Android.Graphics
{
    public class SurfaceTexture : Java.Lang.Object
    {
        public void SetDefaultBufferSize(int width, int height)
        {
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public long Time { get; set; }

        public bool HasBearing { get; set; }

        public float Bearing { get; set; }
    }
}

