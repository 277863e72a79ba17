/*
 * Base activity for pages bound to a page view model. OnCreate sets up Xamarin.Essentials and
 * starts the page initializer on the task pool scheduler. It keeps the observable that initializer
 * returns in CreationInit for subclasses. Permission results go to Essentials and the base class,
 * and a listener from the locator is told about fully granted requests. The navigation methods
 * report false until a subclass overrides them.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using EvriNor.Mobile.Core.Platforms.Android.Views;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Courier.Services.Interfaces;
using ReactiveUI;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using Courier.Droid.Views.Interfaces;
using Courier.Droid.Services.Interfaces;
using Splat;

namespace Courier.Droid.Views
{
    public abstract class BaseCourierActivity<TViewModel> : BaseActivity<TViewModel>,
        INavigationPageView<TViewModel>,
        INavigationView
        where TViewModel : class, IPageViewModel
    {
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            // CreationInit is only assigned here, so subclasses must not read it before
            // base.OnCreate has run.
            CreationInit = Splat.Locator.Current.GetService<IPageViewInitializer>()
                .InitAsync<TViewModel>(this, RxApp.TaskpoolScheduler);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Permission[] grantResults)
        {
            // Essentials sees the result first so its own pending permission requests can
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Listeners are told only when every requested permission was granted; an empty
            // result array from a cancelled request does not notify.
            if (grantResults.Length > 0 && grantResults.All(grantResult => grantResult == Permission.Granted))
            {
                Splat.Locator.Current.GetService<IListenPermissions>()
                    .OnPermissionGranted(requestCode);
            }
        }

        protected void LockRotation(Orientation orientation)
        {
            // Any orientation other than Landscape or Portrait keeps the current
            // RequestedOrientation, so the call changes nothing.
            RequestedOrientation = orientation switch
            {
                Orientation.Landscape => ScreenOrientation.Landscape,
                Orientation.Portrait => ScreenOrientation.Portrait,
                _ => RequestedOrientation
            };
        }

        /// <summary>
        /// By default this emits a single false and completes; subclasses override it to navigate.
        /// </summary>
        public virtual IObservable<bool> Navigate<TNavigateViewModel>(
            TNavigateViewModel viewModel)
            where TNavigateViewModel : class, IPageViewModel
        {
            return Observable.Return(false);
        }

        public virtual IObservable<bool> NavigateBack()
        {
            return Observable.Return(false);
        }

        protected IObservable<Unit> CreationInit { get; private set; }

        /// <summary>
        /// Reads a boolean resource and falls back to false when Resources is null.
        /// </summary>
        protected bool IsTablet => Resources?.GetBoolean(Resource.Boolean.isTablet) ?? false;

        public ILoggingService? LoggingService { get; set; }
    }
}
