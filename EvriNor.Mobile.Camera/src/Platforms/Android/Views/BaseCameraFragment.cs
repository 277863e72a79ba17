namespace EvriNor.Mobile.Camera.Platforms.Android.Views;

using System;
using System.Reactive.Disposables;
using System.Threading;
using EvriNor.Mobile.Camera.Platforms.Android.Models.Views;
using EvriNor.Mobile.Camera.Platforms.Android.Services;
using EvriNor.Mobile.Camera.Platforms.Android.Services.Interfaces;
using global::Android.OS;
using ReactiveUI;
using ReactiveUI.AndroidX;

/// <summary>
/// A screen that shows the camera preview: the camera runs on the fragment's preview view while the
/// fragment is resumed.
/// </summary>
public abstract class BaseCameraFragment<TViewModel> : ReactiveFragment<TViewModel>
    where TViewModel : class
{
    private readonly SemaphoreSlim _cameraLock = new SemaphoreSlim(1, 1);

    protected IAndroidCameraService AndroidCameraService { get; private set; }

    protected abstract SmartSize PreviewSize { get; }

    protected abstract AutoFitTextureView GetCameraView();

    /// <summary>
    /// Runs the block each time the fragment is activated; its disposables go on deactivation.
    /// </summary>
    protected IDisposable WhenActivated(Action<CompositeDisposable> block) => ViewForMixins.WhenActivated(this, block);

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        AndroidCameraService = new AndroidCameraService(PreviewSize);
    }

    public override void OnResume()
    {
        base.OnResume();
        AndroidCameraService.StartCamera(GetCameraView(), _cameraLock);
    }

    public override void OnPause()
    {
        AndroidCameraService.StopCamera();
        base.OnPause();
    }

    public override void OnDestroy()
    {
        AndroidCameraService.Dispose();
        base.OnDestroy();
    }
}
