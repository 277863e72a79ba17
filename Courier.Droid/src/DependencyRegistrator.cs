/*
 * Registers the Android implementations of the app's services with Splat's global locator and then
 * initializes Firebase, once per process. EnsureDependenciesRegistration checks a shared flag
 * under a lock and calls RegisterDependencies only on the first successful pass. Most services are
 * registered as factories, so each resolve builds a new object. App is the exception: it is
 * created once and held as a constant.
 */
using Courier.Droid.Converters;
using Courier.Droid.Converters.Interfaces;
using Courier.Droid.Factory;
using Courier.Droid.Services;
using Courier.Droid.Services.Interfaces;
using Courier.Factory.Service.Interfaces;
using Courier.Services.Interfaces;
using Courier.Services.Location.Interfaces;
using Courier.Storage;
using Courier.Storage.Interfaces;
using Firebase;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Platforms.Android.Services;
using EvriNor.Mobile.Core.Platforms.Android.Services.Interfaces;
using EvriNor.Mobile.Core.Platforms.Android.Views.Initializers;
using EvriNor.Mobile.Core.Services.Interfaces;
using Android.App;
using Splat;

namespace Courier.Droid
{
    public static class DependencyRegistrator
    {
        /// <summary>
        /// The lock and the flag together stop concurrent callers from running registration twice.
        /// </summary>
        private static readonly object Mutex = new object();
        private static bool _isInitialised = false;

        public static void EnsureDependenciesRegistration()
        {
            lock (Mutex)
            {
                if (_isInitialised)
                {
                    return;
                }

                RegisterDependencies();
                // The flag is set only after RegisterDependencies returns, so if registration
                // throws, the next call runs it again from the start.
                _isInitialised = true;
            }
        }

        private static void RegisterDependencies()
        {
            Splat.Locator.CurrentMutable.Register<ILocalizeService>(
                () => new LocalizeService());

            Splat.Locator.CurrentMutable.Register<IFirebaseAuthService>(
                    () => new FirebaseAuthService());

            Splat.Locator.CurrentMutable.Register<IAlertService>(
                   () => new AlertService());

            // AlertService backs both alert interfaces, but each factory creates its own object,
            // so resolving both gives two separate instances.
            Splat.Locator.CurrentMutable.Register<INativeAlertService>(
                   () => new AlertService());

            Splat.Locator.CurrentMutable.Register<IAuthTokenService>(
                () => new AuthTokenService());

            Splat.Locator.CurrentMutable.Register<IPageViewInitializer>(
                () => new PageViewInitializer(null));

            // The same applies to NativeLocationManager: its three interfaces resolve to three
            // independent instances that share no state through the locator.
            Splat.Locator.CurrentMutable.Register<INativeLocationManager>(
                () => new NativeLocationManager(null));

            Splat.Locator.CurrentMutable.Register<ICanCheckLocationPermission>(
                () => new NativeLocationManager(null));

            Splat.Locator.CurrentMutable.Register<IListenPermissions>(
                () => new NativeLocationManager(null));

            Splat.Locator.CurrentMutable.Register<ILocationConverter>(
                () => new LocationConverter());

            Splat.Locator.CurrentMutable.Register<IMapNavigationServiceFactory>(
                () => new MapNavigationServiceFactory());

            Splat.Locator.CurrentMutable.Register<IUserAgentService>(
                () => new UserAgentService());

            Splat.Locator.CurrentMutable.Register<IMapNavigationServiceIdStorage>(
                () => new MapNavigationServiceIdStorage(null));

            Splat.Locator.CurrentMutable.Register<IVehicleImageService>(
                () => new VehicleImageService());

            Splat.Locator.CurrentMutable.Register<IMenuService>(
                () => new MenuService());

            Splat.Locator.CurrentMutable.Register<ISurveyCacheService>(
                () => new SurveyCacheService());

            Splat.Locator.CurrentMutable.Register<ICallService>(
                () => new CallService());

            // Unlike the factories above, App is built here immediately and the same instance is
            // returned on every resolve.
            Splat.Locator.CurrentMutable.RegisterConstant<App>(
                new App());

            // Firebase is initialized last, after every registration, using the Android
            // application context.
            FirebaseApp.InitializeApp(Application.Context);
        }
    }
}
