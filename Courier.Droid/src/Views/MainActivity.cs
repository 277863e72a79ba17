/*
 * Hosts the main screen's navigation fragment and picks its first destination from the view
 * model's initialisation, hiding the progress overlay once initialisation emits. The activity
 * creates its own MainViewModel, and phones are held in portrait. While the activity is active, it
 * shows logout confirmations and view-model interactions through the native alert service. It also
 * follows the route completion tracker, which can move the user to synchronisation. Navigate
 * handles only LoginViewModel, and only by restarting the app at LoginActivity.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Navigation;
using Courier.Droid.Services.Navigation;
using Courier.Models.Auth;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Services.Auth.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.ViewModels;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Login.Interfaces;
using ReactiveUI;
using EvriNor.Mobile.Core.Platforms.Android.Services.Interfaces;
using Splat;
using Orientation = Android.Content.Res.Orientation;

namespace Courier.Droid.Views
{
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.Orientation,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
    public class MainActivity : BaseCourierActivity<MainViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The view model is created directly here and set before base.OnCreate runs.
            ViewModel = new MainViewModel();
            // ConfigurationChanges includes Orientation, so a rotation calls
            // OnConfigurationChanged instead of recreating the activity, which is why the portrait
            // lock is applied again there.
            if (!IsTablet)
            {
                LockRotation(Orientation.Portrait);
            }

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);
            // WireUpControls fills MainRoot and ProgressBarContainer from the inflated layout by
            // property name, so it has to follow SetContentView.
            this.WireUpControls();

            // Tells Android to have splash screen background extend to the edge of the screen.
            if ((int) Build.VERSION.SdkInt >= 30)
            {
                Window?.SetDecorFitsSystemWindows(false);
            }
            else
            {
                // On older API levels, these flags let the layout draw behind the status bar while
                // keeping stable insets.
                MainRoot.SystemUiVisibility = GetSystemUiVisibility();
            }

            // A non-null bundle means the activity is being recreated, so initialisation is not
            // run again and only the overlay is hidden.
            if (savedInstanceState != null)
            {
                ProgressBarContainer.Visibility = ViewStates.Gone;
            }
            else
            {
                // The type of each emitted argument picks the navigation: AvailableRoutesArgs
                // keeps the current start destination, the two others navigate, and any other type
                // does nothing. The overlay is hidden for every emitted value.
                ViewModel
                    .Init()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(args =>
                    {
                        if (args is AvailableRoutesArgs)
                        {
                            return;
                        }

                        if (args is SynchronisationArgs synchronisationArgs)
                        {
                            Navigation.FindNavController(this, Resource.Id.host_fragment)
                            .NavigateToSynchronization(synchronisationArgs);
                            return;
                        }

                        if (args is RoutePreparationArgs routePreparationArgs)
                        {
                            Navigation.FindNavController(this, Resource.Id.host_fragment)
                            .NavigateToRoutePreparation(routePreparationArgs);
                            return;
                        }
                    })
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ => ProgressBarContainer.Visibility = ViewStates.Gone);
            }

            // Everything registered here is disposed when the activity deactivates and is set up
            // again on the next activation.
            this.WhenActivated(disposables =>
            {
                // Each non-null LogoutConfirmation registers an alert, and that registration is
                // also added to disposables so it ends on deactivation.
                this.WhenAnyValue(x => x.ViewModel.LogoutService.LogoutConfirmation)
                    .ObserveOn(RxApp.TaskpoolScheduler)
                    .Where(x => x != null)
                    .Select(x => _alertService.RegisterAlert(x, this))
                    .Do(disposables.Add)
                    .Subscribe()
                    .DisposeWith(disposables);

                // Switch disposes the previous alert registration when a new Interaction arrives,
                // so only the latest interaction stays registered.
                this.WhenAnyValue(x => x.ViewModel.Interaction)
                    .Where(confirmation => confirmation != null)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Select(confirmation =>
                        Observable
                            .Create<Unit>(_ => _alertService.RegisterAlert(confirmation, this)))
                    .Switch()
                    .Subscribe()
                    .DisposeWith(disposables);

                // The tracker is resolved from the Splat locator again on each activation.
                var resilienceService = Locator.Current.GetService<IRouteCompletionTracker>();
                resilienceService
                    .Navigate
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(args =>
                    {
                        if (args is SynchronisationArgs synchronisationArgs)
                        {
                            Navigation.FindNavController(this, Resource.Id.host_fragment)
                            .NavigateToSynchronization(synchronisationArgs);
                        }
                    })
                    .Subscribe()
                    .DisposeWith(disposables);

                // Activation is disposed along with the subscriptions above, so the tracker stops
                // when the activity deactivates.
                resilienceService.Activate(ViewModel.ExceptionService).DisposeWith(disposables);
            });
        }

        /// <summary>
        /// Returns true once LoginActivity has been started, and false for any other view model
        /// type without navigating.
        /// </summary>
        public override IObservable<bool> Navigate<TNavigateViewModel>(TNavigateViewModel viewModel)
        {
            if (typeof(TNavigateViewModel) == typeof(LoginViewModel))
            {
                return Observable.Start(() =>
                {
                    var intent = new Intent(this, typeof(LoginActivity));
                    // ClearTask with NewTask empties the current task, so pressing back from login
                    // cannot return to this screen.
                    intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                    StartActivity(intent);
                    return true;
                }, RxApp.TaskpoolScheduler);
            }

            return Observable.Return(false);
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            if (!IsTablet)
            {
                LockRotation(Orientation.Portrait);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The view model created in OnCreate is disposed once the activity is destroyed.
            ViewModel.Dispose();
        }

        private static StatusBarVisibility GetSystemUiVisibility()
        {
            // Combines layout-stable and layout-fullscreen and casts the flags to the type that
            // SystemUiVisibility expects.
            return (StatusBarVisibility) (SystemUiFlags.LayoutStable | SystemUiFlags.LayoutFullscreen);
        }

        /// <summary>
        /// Resolved from the locator when the activity instance is constructed.
        /// </summary>
        private readonly INativeAlertService _alertService =
            Locator.Current.GetService<INativeAlertService>();
        private FrameLayout MainRoot { get; set; }
        private FrameLayout ProgressBarContainer { get; set; }
    }
}
