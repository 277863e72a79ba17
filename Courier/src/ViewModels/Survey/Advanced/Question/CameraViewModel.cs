/*
 * Drives a camera page: it holds the flash on/off state, offers a command that takes a photo
 * through the camera service, and sends that command's errors to ExceptionService. At construction
 * it runs the page initializer on the task pool scheduler. NavigateUp gives a read-only view of a
 * private subject.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Courier.ViewModels.Initializers.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Camera.Models;
using EvriNor.Mobile.Camera.Services.Interfaces;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Splat;

namespace Courier.ViewModels.Survey.Advanced.Question
{
    public class CameraViewModel : BaseViewModel, IPageViewModel, ILoggingViewModel, IExceptionHandlingViewModel
    {
        [Reactive]
        public bool FlashEnabled { get; private set; }

        public ReactiveCommand<Unit, Unit> ToggleFlashCommand { get; }

        [Reactive]
        public ReactiveCommand<Unit, MediaFile> TakePhotoCommand { get; set; }

        /// <summary>
        /// Only this class can push into the subject. AsObservable in the constructor hides the
        /// subject's identity, so subscribers cannot cast NavigateUp back and emit.
        /// </summary>
        private readonly ISubject<Unit> _navigateUp = new Subject<Unit>();

        public IObservable<Unit> NavigateUp { get; }

        public string CallerId { get; }
        public ILoggingService? LoggingService { get; set; }
        public IExceptionService? ExceptionService { get; set; }
        
        public CameraViewModel(string callerId, IPageViewModelInitializer? pageViewModelInitializer = null)
        {
            CallerId = callerId;
            NavigateUp = _navigateUp.AsObservable();
            
            // Each run flips the flag. Two runs from false give true and then false again.
            ToggleFlashCommand = ReactiveCommand.Create(() => { FlashEnabled = !FlashEnabled; });
            
            (pageViewModelInitializer ?? Locator.Current.GetService<IPageViewModelInitializer>())
                .InitAsync(this, RxApp.TaskpoolScheduler).Subscribe();
            
            // The camera service is looked up on every execution rather than once at construction.
            // Each capture uses a default PhotoCaptureConfiguration and runs on the task pool
            // scheduler.
            TakePhotoCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                var cameraService = Locator.Current.GetService<ICameraService>();
                
                
                return cameraService
                    .TakePhoto(new PhotoCaptureConfiguration(), RxApp.TaskpoolScheduler);
            });

            // ReactiveCommand reports failures on ThrownExceptions instead of faulting the
            // command, so errors from TakePhoto are forwarded here while the command stays usable.
            TakePhotoCommand.ThrownExceptions.Do(e => ExceptionService.Handle(e)).Subscribe();
        }
    }
}
