/*
 * Android camera service. It adds preview lifecycle, via StartCamera with a texture view and
 * semaphore and StopCamera, to photo capture. It exposes a nullable device and session, a stream
 * of CameraFrame values, and a preview flash mode.
 */
namespace EvriNor.Mobile.Camera.Platforms.Android.Services.Interfaces;

using System;
using System.Threading;
using global::Android.Hardware.Camera2;
using EvriNor.Mobile.Camera.Models;
using EvriNor.Mobile.Camera.Services.Interfaces;
using Views;

public interface IAndroidCameraService : ICameraService, IDisposable
{
    CameraDevice? Camera { get; }

    CameraCaptureSession? Session { get; }

    IObservable<CameraFrame> Frames { get; }

    FlashMode PreviewFlashMode { get; set; }

    void StartCamera(AutoFitTextureView cameraView, SemaphoreSlim cameraLock);

    void StopCamera();
}
