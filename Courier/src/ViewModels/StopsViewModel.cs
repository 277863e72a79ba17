/*
 * Drives the stops screen for one route. A route manager built for the route and company ids emits
 * route snapshots; each is turned into stop and pause item view models, which are diffed into a
 * keyed cache whose sorted change stream the view binds to. Setup runs once through the page
 * initializer at construction and swaps the placeholder refresh command for one that requests the
 * route. Each activation waits for that setup, then subscribes to route updates and the
 * not-driving popup state, and ends both on deactivation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Courier.Comparer.Equality.ViewModel;
using Courier.Factory.Interfaces;
using Courier.Factory.Service.Interfaces;
using Courier.Factory.ViewModel.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Resources;
using Courier.Services.Auth.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.Storage.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Interfaces;
using Courier.ViewModels.RouteItemDetails;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.ViewModels
{
    public class StopsViewModel : BaseViewModel, ILogoutPageViewModel
    {
        public StopsViewModel(string routeId, string companyId,
            ILogoutPageViewModelInitializer pageViewModelInitializer = null,
            IRouteManagerFactory routeManagerFactory = null,
            IRouteItemParametersFactory stopParametersFactory = null,
            IStopViewModelFactory stopViewModelFactory = null,
            IMainServiceLocator mainServiceLocator = null,
            INotDrivingPopupDismissalStorage notDrivingPopupDismissalStorage = null)
        {
            // Items are keyed by Id, so an item keeping its Id across route snapshots is edited in
            // place rather than added again.
            _stopsCache = new SourceCache<IStopsItem, string>(x => x.Id);
            // Does nothing; it gives the property a command until setup replaces it.
            RefreshCommand = ReactiveCommand.Create(() => { });

            RouteId = routeId;
            CompanyId = companyId;

            pageViewModelInitializer = pageViewModelInitializer ?? Locator.Current.GetService<ILogoutPageViewModelInitializer>();
            routeManagerFactory = routeManagerFactory ?? Locator.Current.GetService<IRouteManagerFactory>();
            stopParametersFactory = stopParametersFactory ?? Locator.Current.GetService<IRouteItemParametersFactory>();
            stopViewModelFactory = stopViewModelFactory ?? Locator.Current.GetService<IStopViewModelFactory>();
            mainServiceLocator = mainServiceLocator ?? Locator.Current.GetService<IMainServiceLocator>();
            _notDrivingPopupDismissalStorage = notDrivingPopupDismissalStorage ?? Locator.Current.GetService<INotDrivingPopupDismissalStorage>();

            IRouteManager routeManager = routeManagerFactory!.Create(RouteId, CompanyId);

            MainLogoutService = mainServiceLocator!.LogoutService;

            // Drops keys, keeps items sorted by ascending SequenceNumber, and disposes items as
            // they leave the cache.
            StopViewModels = _stopsCache
                .Connect()
                .RemoveKey()
                .Sort(SortExpressionComparer<IStopsItem>.Ascending(x => x.SequenceNumber))
            .DisposeMany();

            // Reads only the current route value and completes; a null route yields a null
            // navigation argument instead of an error.
            OpenPreparation = ReactiveCommand.CreateFromObservable(() =>
                routeManager.Route
                    .Take(1)
                    .Select(route =>
                    {
                        if (route == null) return default;

                        INavigationArgs screen = new RoutePreparationArgs(route.RouteDescription);

                        return screen;
                    }));

            // PublishLast with PermanentConnect starts setup at once and caches its last value, so
            // each later activation receives that value without rerunning the setup.
            IObservable<Unit> creation = pageViewModelInitializer!.InitAsync(this, ReactiveUI.RxApp.TaskpoolScheduler)
                .Do(d =>
                {
                    LoggingService.Information("Initializing dependencies");
                    // Replaces the placeholder; the property is reactive, so the change is
                    // announced. Errors from route requests go to the exception service instead of
                    // faulting the command.
                    RefreshCommand = ReactiveCommand.CreateFromObservable(routeManager!.RequestRoute);

                    RefreshCommand
                        .ThrownExceptions
                        .Do(e => ExceptionService?.Handle(e))
                        .Subscribe();
                })
                .PublishLast()
                .PermanentConnect(); // Just an extra safety to make sure that it can only run once

            this.WhenActivated(disposables =>
            {
                creation
                    .ObserveOn(RxApp.TaskpoolScheduler)
                    .Do(d =>
                    {
                        // Every non-null route snapshot is rebuilt into a full list of item view
                        // models on the task pool; only the diff is applied to the cache, on the
                        // main thread.
                        routeManager.Route
                            .Where(x => x != null)
                            .Select(route =>
                            {
                                return stopParametersFactory
                                    .ToRouteItemParameters(route!, false)
                                    .Select(parameters =>
                                    {
                                        // Stop parameters go through the factory and pause
                                        // parameters are wrapped directly; any other type throws,
                                        // which ends this route subscription through the Catch
                                        // below.
                                        switch (parameters)
                                        {
                                            case StopParameters stopParameters:
                                                {
                                                    IStopsItem viewModel = stopViewModelFactory.CreateStopViewModel(stopParameters);
                                                    return viewModel;
                                                }
                                            case PauseParameters pauseParameters:
                                                {
                                                    IStopsItem viewModel = new PauseViewModel(pauseParameters);
                                                    return viewModel;
                                                }
                                            default:
                                                throw new ArgumentOutOfRangeException(nameof(parameters));
                                        }
                                    })
                                    .ToList();
                            })
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Do(stopViewModels =>
                            {
                                // EditDiff matches the new list against cached items with the
                                // stops-item equality comparer, so unchanged items stay and only
                                // new, changed or missing ones are updated or removed.
                                _stopsCache.EditDiff(stopViewModels, new StopsItemEqualityComparer());
                            })
                            .Catch<List<IStopsItem>, Exception>(e =>
                            {
                                // After reporting, the sequence ends with one null list, so this
                                // activation gets no further route updates.
                                ExceptionService.Handle(e);

                                return Observable.Return(default(List<IStopsItem>)!);
                            })
                            .Subscribe()
                            .DisposeWith(disposables);

                        // ShowNotDriving is true only while the route is not being driven and no
                        // dismissal is stored for this route and company; nothing is emitted until
                        // both sources have produced a value.
                        routeManager.IsDriving
                            .CombineLatest(
                                _notDrivingPopupDismissalStorage.Get(RouteId, CompanyId)
                                                                .Select(dismissal => dismissal != null),
                                (isDriving, hasDismissal) => !isDriving && !hasDismissal)
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Do(isDriving => ShowNotDriving = isDriving)
                            .Subscribe()
                            .DisposeWith(disposables);
                    })
                    .Subscribe()
                    .DisposeWith(disposables);
            });
        }

        private readonly INotDrivingPopupDismissalStorage _notDrivingPopupDismissalStorage;

        public string RouteId { get; }
        public string CompanyId { get; }

        public IObservable<IChangeSet<IStopsItem>> StopViewModels { get; }

        [Reactive]
        public bool ShowNotDriving { get; private set; }

        [Reactive]
        public ReactiveCommand<Unit, Unit> RefreshCommand { get; private set; }

        public ReactiveCommand<Unit, INavigationArgs> OpenPreparation { get; }

        [Reactive]
        public ILoggingService LoggingService { get; set; }

        [Reactive]
        public IExceptionService ExceptionService { get; set; }

        [Reactive]
        public ILogoutService LogoutService { get; set; }

        public ILogoutService MainLogoutService { get; set; }

        private readonly ISourceCache<IStopsItem, string> _stopsCache;

        /// <summary>
        /// Counts the leading run of completed stops in sequence order, capped at the last index.
        /// Example: five items with the first two completed give 2; all five completed give min(5,
        /// 4) = 4; an empty cache gives -1. A completed stop after an incomplete one is not
        /// counted.
        /// </summary>
        public int GetCurrentStopIndex()
            => Math.Min(_stopsCache.Items
                                .OrderBy(stop => stop.SequenceNumber)
                                .TakeWhile(stop => stop.Completed)
                                .Count(),
                        _stopsCache.Items.Count() - 1);

        /// <summary>
        /// Stores a dismissal for this route and company in the same storage the not-driving check
        /// reads.
        /// </summary>
        public IObservable<Unit> DismissPopup()
            => _notDrivingPopupDismissalStorage.Save(new PopupDismissal(RouteId, CompanyId));
    }
}
