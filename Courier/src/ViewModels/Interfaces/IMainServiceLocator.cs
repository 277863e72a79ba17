/*
 * Locates shared services for the main view models. The alert interaction, exception service and
 * logout service are read directly, while the completion resources gate and upload manager arrive
 * as observables.
 */
using Courier.Models;
using Courier.Models.Navigation.Interfaces;
using Courier.Services.Auth.Interfaces;
using Courier.Services.Interfaces;
using Courier.Services.Localization.Interfaces;
using Courier.Services.Map.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Models.LifeCycle.Interfaces;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using ReactiveUI;
using System;
using System.Reactive;

namespace Courier.ViewModels.Interfaces
{
    public interface IMainServiceLocator
    {
        Interaction<Alert, bool> Interaction { get; }

        /// <summary>
        /// Delivered as an observable, so consumers subscribe to receive the gate rather than
        /// reading it directly.
        /// </summary>
        IObservable<ICompletionResourcesGate> CompletionResourcesGate { get; }

        IObservable<IUploadManager> UploadManager { get; }

        IExceptionService ExceptionService { get; }

        ILogoutService LogoutService { get; }
    }
}
