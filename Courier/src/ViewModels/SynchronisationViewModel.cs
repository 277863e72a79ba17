/*
 * Runs a data synchronisation when the page is shown and then routes the user on, choosing the
 * target page from the type of synchronisation parameters. Construction starts the page
 * initializer at once, and when it completes it wires the sync and skip commands to navigation and
 * error handling. Because the initialization result is published as a hot, replayed value, every
 * activation sees it and invokes the sync command again unless the service state already reports
 * success. Navigate tells the host what to do once navigation has happened: go back, or pass on
 * route-finish arguments.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Courier.Factory.ViewModel.Interfaces;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Models.Synchronisation;
using Courier.Models.Synchronisation.Interfaces;
using Courier.Models.Util;
using Courier.Services.Auth.Interfaces;
using Courier.Services.Interfaces;
using Courier.ViewModels.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using ApiRouteFinishArgs = Courier.Models.Navigation.RouteFinishArgs;

namespace Courier.ViewModels
{
    public class SynchronisationViewModel : BaseViewModel, ILogoutPageViewModel
    {
        public SynchronisationViewModel(
            ISynchronisationParameters parameters,
            ILogoutPageViewModelInitializer? pageViewModelInitializer = null,
            ISynchronisationService? synchronisationService = null,
            IViewModelsFactory? viewModelsFactory = null,
            INavigationService? navigationService = null,
            IMainServiceLocator? mainServiceLocator = null)
        {
            // The runtime type of these parameters decides the destination in the switch below.
            Parameters = parameters;

            viewModelsFactory ??= Locator.Current.GetService<IViewModelsFactory>();
            navigationService ??= Locator.Current.GetService<INavigationService>();
            mainServiceLocator ??= Locator.Current.GetService<IMainServiceLocator>();

            SynchronisationService = synchronisationService ?? Locator.Current.GetService<ISynchronisationService>();
            MainLogoutService = mainServiceLocator.LogoutService;

            pageViewModelInitializer ??= Locator.Current.GetService<ILogoutPageViewModelInitializer>();

            // The subject stays private so that only the navigation handlers below can push
            // values, while callers get a read-only observable.
            var navigate = new Subject<INavigationArgs>();
            Navigate = navigate.AsObservable();
            // PublishLast with PermanentConnect starts initialization immediately and caches its
            // final value. Later subscribers, such as each activation, then receive that value
            // without running InitAsync again.
            var creation = pageViewModelInitializer.InitAsync(this, RxApp.TaskpoolScheduler)
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Do(_ =>
                {
                    // A successful sync and a skipped sync both lead to the same navigation,
                    // because the two command outputs are merged.
                    SynchronisationService.SynchronizationCommand
                        .Merge(SynchronisationService.SkipSyncCommand)
                        .SelectMany(d =>
                    {
                        // AvailableRoutesSyncParams opens the available routes page and
                        // RouteItemDetailsSyncParams opens item details with a null view model,
                        // and both then emit NavigateBack. RouteFinishSyncParams opens route
                        // finish for its route and company and emits their ids. Any other
                        // parameter type throws.
                        return Parameters switch
                        {
                            AvailableRoutesSyncParams
                                => navigationService.Navigate<AvailableRoutesViewModel>(viewModelsFactory.CreateAvailableRoutesViewModel())
                                    .Do(_ => { navigate.OnNext(new NavigateBack()); }),
                            RouteItemDetailsSyncParams
                                => navigationService.Navigate<RouteItemDetails.RouteItemDetailsViewModel>(null)
                                    .Do(_ => { navigate.OnNext(new NavigateBack()); }),
                            RouteFinishSyncParams item
                                => navigationService
                                    .Navigate<RouteFinishViewModel>(
                                        viewModelsFactory.CreateRouteFinishViewModel(item.RouteId,
                                            item.CompanyId))
                                    .Do(_ => { navigate.OnNext(new ApiRouteFinishArgs(item.RouteId, item.CompanyId)); }),
                            _ => throw new ArgumentOutOfRangeException()
                        };
                    }).Subscribe();

                    // A failed sync is only logged. Since it emits nothing on the command output,
                    // no navigation follows.
                    SynchronisationService.SynchronizationCommand.ThrownExceptions.Do(e =>
                        {
                            LoggingService.Error(e, "Synchronization failed");
                        })
                        .Subscribe();

                    // A skip failure is passed to the exception service and then logged as
                    // information, once for each error.
                    SynchronisationService.SkipSyncCommand.ThrownExceptions.Do(e =>
                        {
                            ExceptionService.Handle(e);
                        })
                        .Subscribe(__ =>
                        {
                            LoggingService.Information("Synchronization skip failed");
                        });
                })
                .PublishLast()
                .PermanentConnect();

            // On every activation, a new subscription is made to the cached initialization result
            // and is disposed on deactivation.
            this.WhenActivated(disposables =>
            {
                // This filter prevents a repeat sync after a success. For example, when the user
                // returns to a page whose state is SyncSucceeded, the command is not invoked.
                creation
                    .Where(d => SynchronisationService.State !=
                                SynchronisationState.SyncSucceeded)
                    .Do(_ =>
                    {
                        LoggingService.Information("Starting synchronization");
                    })
                    .InvokeCommand(SynchronisationService, x => x.SynchronizationCommand)
                    .DisposeWith(disposables);
            });
        }

        public ISynchronisationParameters Parameters { get; }
        public ISynchronisationService SynchronisationService { get; }
        public IObservable<INavigationArgs> Navigate { get; }

        /// <summary>
        /// The constructor does not assign these, but the handlers above read them only when they
        /// run, so they must be set before then.
        /// </summary>
        [Reactive] public ILoggingService LoggingService { get; set; }

        [Reactive] public IExceptionService ExceptionService { get; set; }

        [Reactive] public ILogoutService LogoutService { get; set; }

        /// <summary>
        /// Filled from the main service locator's logout service, separately from the reactive
        /// LogoutService property.
        /// </summary>
        public ILogoutService MainLogoutService { get; set; }
    }
}
