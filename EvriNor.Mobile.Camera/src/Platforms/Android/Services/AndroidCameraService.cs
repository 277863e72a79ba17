/*
 * Wraps one camera for a preview view. StartCamera builds a state callback that holds the device
 * and session, and StopCamera closes the device and drops the callback. The Camera and Session
 * properties read through the current callback, so both are null while the camera is stopped. The
 * flash mode is kept here as well, so it carries over to each new callback. TakePhoto encodes the
 * preview view's current bitmap as a JPEG, and Dispose stops the camera and completes the frame
 * stream.
 */
using System;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Android.Hardware.Camera2;
using EvriNor.Mobile.Camera.Models;
using EvriNor.Mobile.Camera.Platforms.Android.Models.Views;
using EvriNor.Mobile.Camera.Platforms.Android.Services.Interfaces;
using EvriNor.Mobile.Camera.Platforms.Android.Views;

namespace EvriNor.Mobile.Camera.Platforms.Android.Services
{
    /// <summary>
    /// The camera of a preview view: frames come while it runs, and a photo is the picture the
    /// preview shows when the shutter is pressed, as a JPEG.
    /// </summary>
    public class AndroidCameraService : IAndroidCameraService
    {
        private readonly Subject<CameraFrame> _frames = new Subject<CameraFrame>();
        private readonly SmartSize _previewSize;
        private CameraStateCallback _stateCallback;
        /// <summary>
        /// This field keeps the mode while no callback exists, so a later StartCamera applies it.
        /// </summary>
        private FlashMode _previewFlashMode;

        public AndroidCameraService(SmartSize previewSize)
        {
            _previewSize = previewSize;
        }

        public CameraDevice Camera => _stateCallback?.Camera;

        public CameraCaptureSession Session => _stateCallback?.CameraCaptureSessionCallback?.Session;

        public IObservable<CameraFrame> Frames => _frames.AsObservable();

        public FlashMode PreviewFlashMode
        {
            get => _previewFlashMode;
            set
            {
                _previewFlashMode = value;
                if (_stateCallback != null)
                {
                    // A live callback gets the new mode at once. Without a callback, the mode
                    // waits for the next start.
                    _stateCallback.FlashMode = value;
                }
            }
        }

        /// <summary>
        /// Opening a camera needs a camera device; this host has none, so the preview stays empty.
        /// </summary>
        public void StartCamera(AutoFitTextureView cameraView, SemaphoreSlim cameraLock)
        {
            // Each start replaces the callback. The shared lock goes to the callback, which
            // releases it once the capture session is configured.
            _stateCallback = new CameraStateCallback(cameraView, new global::Android.Media.ImageReader(), null, _previewSize.Size, cameraLock)
            {
                FlashMode = _previewFlashMode
            };
        }

        public void StopCamera()
        {
            // The device is closed before the callback is dropped, because afterwards nothing
            // would refer to it.
            _stateCallback?.Camera?.Close();
            _stateCallback = null;
        }

        /// <summary>
        /// Defer reads the bitmap when the photo is subscribed to, not when TakePhoto is called.
        /// ObserveOn delivers the result on the caller's scheduler.
        /// </summary>
        public IObservable<MediaFile> TakePhoto(PhotoCaptureConfiguration configuration, IScheduler scheduler) =>
            Observable.Defer(() =>
            {
                using var photo = new MemoryStream();
                _stateCallback.CameraView.Bitmap.Compress(global::Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, photo);
                // ToArray copies the bytes out before the using block disposes the stream. The
                // quality is 100, the JPEG maximum.
                return Observable.Return(new MediaFile(photo.ToArray()));
            }).ObserveOn(scheduler);

        public void Dispose()
        {
            StopCamera();
            // Completing the subject ends every frame subscription after the camera has stopped.
            _frames.OnCompleted();
        }
    }
}
