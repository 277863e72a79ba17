using System.Threading;
using Android.Hardware.Camera2;
using Android.Media;
using Android.OS;
using Android.Views;

namespace EvriNor.Mobile.Camera.Platforms.Android.Services
{
    /// <summary>
    /// The capture session of an opened camera: it feeds the preview surface and the image reader
    /// with the chosen flash mode.
    /// </summary>
    public class CameraCaptureStateCallback : CameraCaptureSession.StateCallback
    {
        private readonly SemaphoreSlim _cameraLock;

        public CameraCaptureStateCallback(CameraDevice camera, Surface surface, ImageReader imageReader, Handler cameraHandler, SemaphoreSlim cameraLock)
        {
            Camera = camera;
            Surface = surface;
            ImageReader = imageReader;
            _cameraLock = cameraLock;
        }

        public CameraDevice Camera { get; }

        public Surface Surface { get; }

        public ImageReader ImageReader { get; }

        public FlashMode FlashMode { get; set; }

        public CameraCaptureSession Session { get; private set; }

        /// <summary>
        /// The session is ready: the camera lock taken for opening is released.
        /// </summary>
        public void OnConfigured(CameraCaptureSession session)
        {
            Session = session;
            _cameraLock.Release();
        }
    }
}
