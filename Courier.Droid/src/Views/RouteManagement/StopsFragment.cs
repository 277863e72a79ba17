/*
 * Shows one route's stops in a list with pull-to-refresh, a header with a back button, and a
 * not-driving popup whose button can lead to route preparation. The constructor starts view-model
 * initialization once on a background scheduler. Once that emits, every change to the view model's
 * stop list builds a new adapter, which is attached when the recycler view and progress bar exist.
 * OnCreate builds the view model from saved state or navigation arguments. OnCreateView wires the
 * controls and, on each activation, waits for that same initialization before hooking up refresh
 * and popup visibility.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.Navigation;
using Courier.Droid.Services.Navigation;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Resources;
using Courier.ViewModels;
using System.Reactive.Subjects;
using Courier.ViewModels.Interfaces;
using DynamicData;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using ReactiveUI.AndroidX;
using EvriNor.Mobile.Core.Extensions;
using Splat;
using Unit = System.Reactive.Unit;

namespace Courier.Droid.Views.RouteManagement
{
    public class StopsFragment : ReactiveFragment<StopsViewModel>, IPageView<StopsViewModel>, View.IOnApplyWindowInsetsListener
    {
        /// <summary>
        /// Bundle keys shared by OnSaveInstanceState and OnCreate; nameof makes each key's value
        /// equal to its own name.
        /// </summary>
        private const string CompanyIdKey = nameof(CompanyIdKey);
        private const string RouteIdKey = nameof(RouteIdKey);

        /// <summary>
        /// PublishLast with PermanentConnect runs InitAsync once per fragment instance and replays
        /// its last value to later subscribers, so each activation waits on the same initialization
        /// instead of starting another.
        /// </summary>
        private readonly IObservable<Unit> _creation;
        /// <summary>
        /// Holds subscriptions for one created view, the back button click; it is rebuilt in
        /// OnCreateView and disposed in OnDestroyView.
        /// </summary>
        private CompositeDisposable _viewCreationDisposables;
        private IDisposable _activationSubscription;

        private SwipeRefreshLayout SwipeRefreshLayout { get; set; }

        /// <summary>
        /// Marked Reactive so WhenAnyValue in the constructor is notified when WireUpControls
        /// assigns the view.
        /// </summary>
        [Reactive]
        private RecyclerView RecyclerView { get; set; }

        private TextView HeaderTitle { get; set; }

        private LinearLayout StopsRoot { get; set; }

        private ConstraintLayout HeaderContainer { get; set; }

        private ImageButton HeaderBackButton { get; set; }

        [Reactive]
        private ProgressBar StopsProgressBar { get; set; }

        private NotDrivingPopup NotDrivingPopup { get; set; }

        public ILoggingService LoggingService { get; set; }

        /// <summary>
        /// Switch drops the previous stop list's stream whenever StopViewModels is replaced, and
        /// ToCollection snapshots the current items so each change yields a fresh StopsAdapter;
        /// CombineLatest holds it until both views are non-null and pairs it again with new views
        /// after the layout is recreated.
        /// </summary>
        public StopsFragment()
            => _creation = Locator.Current.GetService<IPageViewInitializer>()
                .InitAsync<StopsViewModel>(this, RxApp.TaskpoolScheduler)
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Do(_ =>
                    this.WhenAnyValue(x => x.ViewModel.StopViewModels)
                        .Select(stopViewModels => stopViewModels.ObserveOn(RxApp.MainThreadScheduler))
                        .Switch()
                        .ToCollection()
                        .Select(collection => new ObservableCollection<IStopsItem>(collection))
                        .Select(collection => new StopsAdapter(collection))
                        .CombineLatest(this
                            .WhenAnyValue(x => x.RecyclerView, x => x.StopsProgressBar)
                            .Where(views => views.Item1 != null && views.Item2 != null),
                            (adapter, recycler) => (adapter, recycler))
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(adapterWithViews =>
                        {
                            // Splits the pair into the adapter and the (recycler, progress bar)
                            // tuple produced by WhenAnyValue.
                            var (adapter, (recyclerView, progressBar)) = adapterWithViews;

                            recyclerView.SetAdapter(adapter);
                            progressBar.Visibility = ViewStates.Gone;
                            if (ViewModel is { } viewModel)
                            {
                                // Brings the current stop into view; skipped when no view model is
                                // set.
                                recyclerView.ScrollToPosition(viewModel.GetCurrentStopIndex());
                            }
                        })
                        .Subscribe())
                        .PublishLast()
                        .PermanentConnect();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // Restored state wins over navigation arguments, so a recreated fragment rebuilds the
            // same route and company.
            if (savedInstanceState != null)
            {
                var routeId = savedInstanceState.GetString(RouteIdKey);
                var companyId = savedInstanceState.GetString(CompanyIdKey);

                ViewModel = new StopsViewModel(
                    routeId: routeId,
                    companyId: companyId);
                // Returning here avoids reading Arguments for a restored fragment.
                return;
            }

            var args = Arguments.GetStopsArgs();

            ViewModel = new StopsViewModel(
                routeId: args.RouteId,
                companyId: args.CompanyId);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var root = inflater.Inflate(Resource.Layout.fragment_stops, container, false);
            // Assigns the view properties from the inflated layout; the lines below would hit null
            // views if this ran later.
            this.WireUpControls(root);
            HeaderTitle.Text = AppResources.StopsTitle;
            RecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            StopsRoot.SetOnApplyWindowInsetsListener(this);

            // Subscribe is what triggers DismissPopup; with no view model the dismissal does
            // nothing.
            NotDrivingPopup.OnDismiss = () => ViewModel?.DismissPopup().Subscribe();

            _viewCreationDisposables = new CompositeDisposable();
            HeaderBackButton.Events().Click
                .Do(_ => Activity.OnBackPressed())
                .Subscribe()
                .DisposeWith(_viewCreationDisposables);

            // Kept so OnDestroyView can dispose the activation hook; everything added to
            // disposables is torn down on deactivation.
            _activationSubscription = this.WhenActivated(disposables =>
            {
                _creation
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(__ =>
                    {
                        // Runs only after initialization has emitted; each swipe gesture is
                        // forwarded to RefreshCommand on the task pool.
                        Observable
                            .FromEventPattern(SwipeRefreshLayout, nameof(SwipeRefreshLayout.Refresh))
                            .ObserveOn(RxApp.TaskpoolScheduler)
                            .Select(_ => Unit.Default)
                            .InvokeCommand(this, x => x.ViewModel.RefreshCommand)
                            .DisposeWith(disposables);

                        // Clears the swipe spinner whenever the refresh command is not executing,
                        // including its initial false value.
                        this.WhenAnyObservable(x => x.ViewModel.RefreshCommand.IsExecuting)
                            .Where(isExecuting => !isExecuting)
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Do(_ => SwipeRefreshLayout.Refreshing = false)
                            .Subscribe()
                            .DisposeWith(disposables);

                        this.WhenAnyValue(x => x.ViewModel.ShowNotDriving)
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Do(showNotDriving => NotDrivingPopup.Visibility = showNotDriving
                                ? ViewStates.Visible
                                : ViewStates.Gone)
                            .Subscribe()
                            .DisposeWith(disposables);

                    }).Subscribe()
                    .DisposeWith(disposables);

                this.BindCommand(
                        ViewModel,
                        x => x.OpenPreparation,
                        x => x.NotDrivingPopup.Button)
                    .DisposeWith(disposables);

                // Only RoutePreparationArgs cause navigation; other argument types pass through
                // unused.
                ViewModel.OpenPreparation
                    .Do(args =>
                    {
                        if (args is RoutePreparationArgs routePreparationArgs)
                        {
                            Navigation.FindNavController(View)
                                .NavigateToRoutePreparation(routePreparationArgs);
                        }
                    })
                    .Catch<INavigationArgs, Exception>(_ => Observable.Return((INavigationArgs)null))
                    .Subscribe()
                    .DisposeWith(disposables);
            });
            return root;
        }

        public override void OnDestroyView()
        {
            // Disposed before the base call so bindings stop before the view is released; nulling
            // makes a repeated call harmless.
            _activationSubscription?.Dispose();
            _activationSubscription = null;
            _viewCreationDisposables?.Dispose();
            _viewCreationDisposables = null;
            base.OnDestroyView();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // ViewModel is set in every OnCreate path, so these ids are available to be saved.
            outState.PutString(RouteIdKey, ViewModel.RouteId);
            outState.PutString(CompanyIdKey, ViewModel.CompanyId);
        }
        
        public WindowInsets OnApplyWindowInsets(View v, WindowInsets insets)
        {
            // Top inset pads the header and bottom inset pads the root so content clears the
            // system bars.
            var (systemBarsInsetsTop, systemBarsInsetsBottom) = Courier.Droid.Utils.GetSystemInsets(insets);
            Courier.Droid.Utils.SetBottomPadding(StopsRoot, systemBarsInsetsBottom);
            Courier.Droid.Utils.SetTopPadding(HeaderContainer, systemBarsInsetsTop);
            // From API 30 the fully consumed constant is returned; older versions use the
            // system-window consume call; either way child views receive no remaining insets.
            return Build.VERSION.SdkInt >= BuildVersionCodes.R
                ? WindowInsets.Consumed
                : insets?.ConsumeSystemWindowInsets();
        }
    }
}
