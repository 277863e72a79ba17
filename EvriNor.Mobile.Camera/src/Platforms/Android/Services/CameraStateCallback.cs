/*
 * Handles Camera2 device state changes for a texture-view preview. When the device opens, it sizes
 * the view's texture to the preview size and builds a CameraCaptureStateCallback carrying the
 * current flash mode. It then asks the device for a capture session that outputs to both the
 * preview surface and the ImageReader, with callbacks on the given handler. FlashMode may be set
 * before or after opening: before, the value is copied into the session callback when it is
 * created; after, it is forwarded to that callback. On error the device is closed and the shared
 * semaphore released; on disconnect the device is only closed.
 */
using Android.Hardware.Camera2;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using EvriNor.Mobile.Camera.Platforms.Android.Views;

namespace EvriNor.Mobile.Camera.Platforms.Android.Services
{
    using System.Threading;

    // based on https://docs.microsoft.com/en-us/xamarin/android/platform/camera2
    public class CameraStateCallback : CameraDevice.StateCallback
    {
        /// <summary>
        /// Guards only the CameraCaptureSessionCallback reference, which OnOpened writes and the
        /// FlashMode setter reads.
        /// </summary>
        private readonly object _mutex = new object();
        private readonly ImageReader _imageReader;
        private readonly Handler _cameraHandler;
        private readonly Size _previewSize;

        private readonly SemaphoreSlim _cameraLock;
        private FlashMode flashMode;

        public CameraStateCallback(
            AutoFitTextureView cameraView,
            ImageReader imageReader,
            Handler cameraHandler,
            Size previewSize,
            SemaphoreSlim cameraLock)
        {
            CameraView = cameraView;
            _imageReader = imageReader;
            _cameraHandler = cameraHandler;
            _previewSize = previewSize;
            _cameraLock = cameraLock;
        }

        public CameraCaptureStateCallback CameraCaptureSessionCallback { get; private set; }

        public AutoFitTextureView CameraView { get; }

        public CameraDevice Camera { get; private set; }

        public FlashMode FlashMode
        {
            get => this.flashMode;
            set
            {
                this.flashMode = value;
                CameraCaptureStateCallback cb;
                lock (this._mutex)
                {
                    // The callback is read under the lock but used after it, so forwarding the
                    // mode never holds the lock.
                    cb = CameraCaptureSessionCallback;
                    if (cb is null)
                    {
                        return;
                    }
                }

                cb.FlashMode = this.flashMode;
            }
        }

        public override void OnDisconnected(CameraDevice camera)
        {
            camera.Close();
        }

        public override void OnError(CameraDevice camera, [GeneratedEnum] CameraError error)
        {
            camera.Close();
            // Only the error path releases the semaphore passed in by the caller; OnDisconnected
            // just closes the device.
            this._cameraLock.Release();
        }

        public override void OnOpened(CameraDevice camera)
        {
            this.Camera = camera;

            // This is the output Surface we need to start Preview
            this.CameraView.SurfaceTexture?.SetDefaultBufferSize(this._previewSize.Width, this._previewSize.Height);
            var surface = new Surface(this.CameraView.SurfaceTexture);
            var cb = new CameraCaptureStateCallback(this.Camera, surface, this._imageReader, this._cameraHandler, this._cameraLock) { FlashMode = this.FlashMode };

            lock (this._mutex)
            {
                CameraCaptureSessionCallback = cb;
            }

            // Camera2 requests can only target surfaces listed as session outputs, so both
            // surfaces are registered here.
            this.Camera.CreateCaptureSession(new[] { surface, this._imageReader.Surface }, cb, this._cameraHandler);
        }
    }
}
