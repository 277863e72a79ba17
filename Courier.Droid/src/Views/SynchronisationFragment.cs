/*
 * Shows a synchronisation screen whose panels follow the view model's sync state: a progress panel
 * while syncing, a warning panel on failure, and a skip button once skipping becomes possible.
 * OnCreateView builds the view model from the saved bundle or from the navigation arguments. After
 * the page initializer finishes, it attaches subscriptions that drive visibility, navigation and
 * button commands, and OnDestroyView disposes all of them together. OnSaveInstanceState writes the
 * parameter type and any route and company ids that OnCreateView reads back, so both switches must
 * stay in step.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.Collection;
using AndroidX.Navigation;
using Courier.Droid.Services.Interfaces;
using Courier.Droid.Services.Navigation;
using Courier.Models;
using Courier.Models.Synchronisation;
using Courier.Models.Synchronisation.Interfaces;
using Courier.Models.Util;
using Courier.Resources;
using Courier.ViewModels;
using ReactiveUI;
using ReactiveUI.AndroidX;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using Splat;

namespace Courier.Droid.Views
{
    /// <summary>
    /// Acts as its own window-insets listener so the root layout can pad itself by the bottom
    /// system inset.
    /// </summary>
    public class SynchronisationFragment : ReactiveFragment<SynchronisationViewModel>, IPageView<SynchronisationViewModel>, ILoggingView, Android.Views.View.IOnApplyWindowInsetsListener
    {
        #region ActivityFields

        /// <summary>
        /// nameof makes each key equal to its constant's own name, for example "RouteIdKey"; save
        /// and restore must use the same constants.
        /// </summary>
        private const string SynchronisationTypeKey = nameof(SynchronisationTypeKey);
        private const string RouteIdKey = nameof(RouteIdKey);
        private const string CompanyIdKey = nameof(CompanyIdKey);

        #endregion
        
        #region Controls

        private LinearLayout SyncRoot { get; set; }

        private LinearLayout SyncProgressContainer { get; set; }

        private TextView SyncProgressMessage { get; set; }

        private LinearLayout SyncWarningContainer { get; set; }

        private TextView SyncWarningTitle { get; set; }

        private TextView SyncWarningMessage { get; set; }

        private Button SyncButton { get; set; }

        private Button SkipSyncButton { get; set; }

        #endregion

        public ILoggingService LoggingService { get; set; }

        /// <summary>
        /// Holds the subscriptions of the current view instance; OnCreateView replaces it and
        /// OnDestroyView disposes it.
        /// </summary>
        private CompositeDisposable _viewCreationDisposables;

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ((ComponentActivity) Activity).OnBackPressedDispatcher.AddCallback(this, new BackPressedCallback());
        }

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_synchronisation, container, false);
            // ReactiveUI's WireUpControls fills the control properties by matching their names to
            // views in the inflated layout, so it must run before any of them is used below.
            this.WireUpControls(view);

            SyncRoot.SetOnApplyWindowInsetsListener(this);
            SyncProgressMessage.Text = AppResources.SyncMessageText;
            SyncWarningTitle.Text = AppResources.SyncWarningTitle;
            SyncWarningMessage.Text = AppResources.SyncWarningMessageText;
            SyncButton.Text = AppResources.SyncButtonText;
            SkipSyncButton.Text = AppResources.SkipSyncButtonText;

            // On recreation, parameters are rebuilt from the values written in OnSaveInstanceState
            // rather than from the navigation arguments.
            if (savedInstanceState != null)
            {
                // A stored int that matches none of the three handled types throws
                // ArgumentOutOfRangeException; RouteFinish also needs the route and company ids
                // saved alongside it.
                var synchronisationType = (SynchronisationType) savedInstanceState.GetInt(SynchronisationTypeKey);
                
                ISynchronisationParameters syncParams = synchronisationType switch
                {
                    SynchronisationType.AvailableRoutes => new AvailableRoutesSyncParams(),
                    SynchronisationType.RouteItemDetails => new RouteItemDetailsSyncParams(),
                    SynchronisationType.RouteFinish => new RouteFinishSyncParams(
                        savedInstanceState.GetString(RouteIdKey), savedInstanceState.GetString(CompanyIdKey)),
                    _ => throw new ArgumentOutOfRangeException()
                };
                
                ViewModel = new SynchronisationViewModel(syncParams);
            }
            else
            {
                // On a first creation, parameters come from the arguments passed through
                // navigation.
                ViewModel = new SynchronisationViewModel(Arguments.GetSynchronisationArgs().Parameters);
            }
            
            // The page initializer runs first; every subscription below is attached only after it
            // completes, so state changes before that are seen through WhenAnyValue's current
            // value, not missed. They belong to this view instance and are disposed in
            // OnDestroyView.
            var disposables = _viewCreationDisposables = new CompositeDisposable();
            Locator.Current.GetService<IPageViewInitializer>().InitAsync(this, RxApp.TaskpoolScheduler)
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Do(_ => this.WhenAnyValue(x => x.ViewModel.SynchronisationService.State).Where(state => state == SynchronisationState.Syncing).ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ =>
                    {
                        SyncProgressContainer.Visibility = ViewStates.Visible;
                        SyncWarningContainer.Visibility = ViewStates.Invisible;
                    }).DisposeWith(disposables))
                .Do(_ => this.WhenAnyValue(x => x.ViewModel.SynchronisationService.State).Where(state => state == SynchronisationState.SyncFailed).ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ =>
                    {
                        SyncProgressContainer.Visibility = ViewStates.Invisible;
                        SyncWarningContainer.Visibility = ViewStates.Visible;
                    }).DisposeWith(disposables))
                .Do(_ => this.WhenAnyObservable(x => x.ViewModel.SynchronisationService.SkipSyncCommand.CanExecute).WithLatestFrom(this.WhenAnyValue(x => x.ViewModel.SynchronisationService.State).Select(state => state == SynchronisationState.SyncSucceeded), 
                            (canSkip, isSucceeded) => !isSucceeded && canSkip).Where(showSkipButton => showSkipButton).Take(1).ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(b =>
                    {
                        // The state is read again here because it can reach SyncSucceeded between
                        // the combine and the main-thread callback, and the button must then stay
                        // hidden.
                        if (ViewModel?.SynchronisationService.State == SynchronisationState.SyncSucceeded)
                            return;
                        SkipSyncButton.Visibility = ViewStates.Visible;
                    }).DisposeWith(disposables))
                .Do(_ => this.WhenAnyValue(x => x.ViewModel.SynchronisationService.State).Where(state => state == SynchronisationState.SyncSucceeded).ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ =>
                    {
                        // On success, the progress panel hides and both buttons leave the layout;
                        // the warning panel's visibility is left as it was.
                        SyncProgressContainer.Visibility = ViewStates.Invisible;
                        SyncButton.Visibility = ViewStates.Gone;
                        SkipSyncButton.Visibility = ViewStates.Gone;
                    }).DisposeWith(disposables))
                .Do(_ => this.WhenAnyObservable(x => x.ViewModel.Navigate).ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(args =>
                    {
                        // RouteFinishArgs goes to the route finish destination and NavigateBack
                        // navigates up; any other args are ignored. An IllegalStateException from
                        // these navigation calls is swallowed, so it does not end the
                        // subscription.
                        try
                        {
                            switch (args)
                            {
                                case Models.Navigation.RouteFinishArgs routeFinishArgs:
                                    AndroidX.Navigation.Navigation.FindNavController(View).NavigateToRouteFinish(routeFinishArgs);
                                    break;
                                case Models.Navigation.NavigateBack:
                                    AndroidX.Navigation.Navigation.FindNavController(View).NavigateUp();
                                    break;
                            }
                        }
                        catch (Java.Lang.IllegalStateException) { }
                    }).DisposeWith(disposables))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ =>
                    this.BindCommand(ViewModel, x => x.SynchronisationService.SynchronizationCommand, x => x.SyncButton).DisposeWith(disposables))
                .Do(_ =>
                    this.BindCommand(ViewModel, x => x.SynchronisationService.SkipSyncCommand, x => x.SkipSyncButton).DisposeWith(disposables))
                .Subscribe()
                .DisposeWith(disposables);
            
            return view;
        }

        /// <summary>
        /// Returns true to report the back press as handled.
        /// </summary>
        public bool OnBackPressed() => true;
        
        public WindowInsets OnApplyWindowInsets(View? v, WindowInsets? insets)
        {
            // Only the bottom system inset is used, as padding that keeps the root's content above
            // the system bars.
            var (_, bottom) = insets.GetSystemInsets();
            SyncRoot.SetBottomPadding(bottom);
            
            // From API level 30 on, the Consumed constant is returned; older levels consume the
            // system window insets on the given object, and a null insets yields null.
            if ((int) Build.VERSION.SdkInt >= 30)
            {
                return WindowInsets.Consumed;
            }

            return insets?.ConsumeSystemWindowInsets();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            SynchronisationType synchronisationType;

            // Maps the view model's parameters to the enum value stored in the bundle. Only
            // RouteFinish also stores its route and company ids, and any other parameter type
            // throws.
            switch (ViewModel.Parameters)
            {
                case AvailableRoutesSyncParams: 
                    synchronisationType = SynchronisationType.AvailableRoutes;
                    break;
                
                case RouteItemDetailsSyncParams: 
                    synchronisationType = SynchronisationType.RouteItemDetails;
                    break;
                
                case RouteFinishSyncParams finishSyncParams:
                    synchronisationType = SynchronisationType.RouteFinish;
                    outState.PutString(RouteIdKey, finishSyncParams.RouteId);
                    outState.PutString(CompanyIdKey, finishSyncParams.CompanyId);
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            outState.PutInt(SynchronisationTypeKey, (int) synchronisationType);
        }

        public override void OnDestroyView()
        {
            // The null check covers a view destroyed before OnCreateView created the set.
            _viewCreationDisposables?.Dispose();
            base.OnDestroyView();
        }

        public override void OnStart()
        {
            base.OnResume();

            // Each start turns the status bar setting on, and OnStop turns it off again.
            Activity.SetStatusBar(true);
        }

        public override void OnStop()
        {
            base.OnStop();
            Activity.SetStatusBar(false);
        }

        private class BackPressedCallback : OnBackPressedCallback
        {
            #region Constructors

            public BackPressedCallback() : base(true) { }
            public BackPressedCallback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            
            #endregion

            #region Overrides

            /// <summary>
            /// Since the callback is enabled, leaving this empty consumes the back press with no
            /// effect.
            /// </summary>
            public override void HandleOnBackPressed()
            {
                
            }

            #endregion
        }
    }
}
