/*
 * Entry activity that clears the survey cache on creation and routes navigation requests for the
 * main or login screens to their activities without a transition animation, deferring any other
 * target to the base class. NoHistory keeps it out of the back stack once it starts another
 * activity.
 */
using Android.App;
using Android.OS;
using Courier.ViewModels;
using Courier.Droid.Services.Interfaces;
using Splat;
using System;
using System.Reactive.Linq;

namespace Courier.Droid.Views
{
    [Activity(MainLauncher = true, NoHistory = true, Theme = "@style/LaunchTheme")]
    public class LaunchActivity : BaseCourierActivity<LaunchViewModel>
    {
        /// <summary>
        /// Resolved from Splat's locator when the activity is constructed, so the service must
        /// already be registered by then.
        /// </summary>
        private readonly ISurveyCacheService _surveyCacheService = Locator.Current.GetService<ISurveyCacheService>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            //Mock added to prevent resolving error on RequestSignatureFragment as Launch activity is in drawing phase when getting required services
            ViewModel = new LaunchViewModel(null!, null!, null!, null!, null!, null!);
            
            // Runs on each creation, after the view model is assigned.
            _surveyCacheService.ClearCache();
        }

        public override IObservable<bool> Navigate<TNavigateViewModel>(TNavigateViewModel viewModel)
        {
            if (typeof(TNavigateViewModel) == typeof(MainViewModel))
            {
                return Observable.Start(() =>
                {
                    StartActivity(typeof(MainActivity));
                    DisableTransitionAnimation();
                    return true;
                });
            }

            // This check uses the runtime instance, while the one above uses the generic argument,
            // so a LoginViewModel passed as a base type still matches.
            if (viewModel is LoginViewModel)
            {
                return Observable.Start(() =>
                {
                    StartActivity(typeof(LoginActivity));
                    DisableTransitionAnimation();
                    return true;
                });
            }

            return base.Navigate(viewModel);
        }
        /// <summary>
        /// Zero for both enter and exit resources removes the animation; it applies to the
        /// transition just started, so it follows StartActivity.
        /// </summary>
        private void DisableTransitionAnimation() => OverridePendingTransition(0, 0);
    }
}
