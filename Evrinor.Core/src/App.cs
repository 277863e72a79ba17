/*
 * Sets up the app's dependency injection container at startup and later switches the backend
 * services to match a customer domain. Initialize registers services by convention and explicitly,
 * binds stub implementations to the route, delivery, user, service centre, health and geocoding
 * interfaces, and picks AutoContinueAppStart as the start. Once a domain is known,
 * SetEvrinorServiceImp or SetDefaultEvrinorServiceImp registers that domain's profile first,
 * because the REST base URL and the geocoding key come from it. They then rebind those service
 * interfaces to live or stub implementations. A later registration for an interface replaces an
 * earlier one, so the order of these calls decides what gets resolved.
 */
using Acr.UserDialogs;
using System;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Localization;
using MvvmCross.Plugin.JsonLocalization;
using MvvmCross.ViewModels;
using Evrinor.Core.Helpers;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Services;
using Evrinor.Service.Cache.Services;
using Evrinor.Service.Customerlogic.Cloud;
using Evrinor.Service.Google.Geocoding;
using Evrinor.Service.Refit;
using Evrinor.Service.Refit.Services;
using Evrinor.Service.Stubs;
using QualaDor.Plugins.Logger;
using QualaDor.Plugins.Queue;

namespace Evrinor.Core
{
    /// <summary>
    /// Initialize registers this instance as IMvxEvrinorApplication, so AutoContinueAppStart and
    /// other code can call back into the service-switching methods.
    /// </summary>
    public class App : MvxApplication, IMvxEvrinorApplication
    {
        /// <summary>
        /// Matched case-insensitively at the start of a domain. For example, "TestDomainnorth"
        /// selects stubs and the profile for "north".
        /// </summary>
        private const string TEST_DOMAIN_PREFIX = "testdomain";

        public override void Initialize()
        {
            // Each creatable type found by CreatableTypes whose name ends in "Service" is bound to
            // its interfaces and built on first resolve. The explicit registrations below replace
            // any of these that bind the same interface.
            CreatableTypes()
                        .EndingWith("Service")
                        .AsInterfaces()
                        .RegisterAsLazySingleton();

            // Registered early so the text and terminology providers exist before the app start
            // loads language resources into IMvxTextProviderBuilder.
            InitializeProviders();

            Mvx.RegisterSingleton<IUserDialogs>(() => UserDialogs.Instance);
            // This registration is guarded, so later calls keep the same cache instances.
            RegisterCacheService();
            // Stubs stay the defaults until SetEvrinorServiceImp or SetDefaultEvrinorServiceImp
            // registers other implementations.
            RegisterStubServices();

            Mvx.RegisterSingleton<ILocationWatcherWrapper>(() => { return new LocationWatcherWrapper(); });
            Mvx.RegisterSingleton<IMvxEvrinorApplication>(this);

            RegisterCustomAppStart<AutoContinueAppStart>();

            // These RegisterType bindings create a new instance on every resolve, unlike the
            // singleton registrations around them.
            Mvx.RegisterType<IQueueHelper, QueueHelper>();
            Mvx.RegisterType<IEndLocationNavigationHelper, EndLocationNavigationHelper>();

            Mvx.RegisterType<ILocationSender>(() => { return new LocationSender(); });
            Mvx.RegisterType<IContractService>(() => { return new ContractService(); });
            Mvx.RegisterType<IRouteUpdater>(() => { return new RouteUpdater(); });
            Mvx.RegisterType<IQuestionaryConverter>(() => { return new QuestionaryConverter(); });

            Mvx.RegisterSingleton<IRouteViewModelOpener>(() => { return new RouteViewModelOpener(); });
        }

        private void InitializeProviders()
        {
            // IMvxTextProvider below is taken from this builder's TextProvider, so both resolve to
            // the provider the builder loads resources into.
            Mvx.LazyConstructAndRegisterSingleton<IMvxTextProviderBuilder, TextProviderBuilder>();

            Mvx.LazyConstructAndRegisterSingleton<IMvxTextProvider>(() => Mvx.Resolve<IMvxTextProviderBuilder>().TextProvider);

            Mvx.LazyConstructAndRegisterSingleton<IMvxTerminologyProviderBuilder, TerminologyProviderBuilder>();

            // The "as" cast yields null if the builder's provider does not implement
            // IMvxTerminologyProvider, and MvxTerminologyBinder then throws its missing-provider
            // MvxException.
            Mvx.RegisterSingleton<IMvxTerminologyProvider>(() => Mvx.Resolve<IMvxTerminologyProviderBuilder>().TextProvider as IMvxTerminologyProvider);
        }

        /// <summary>
        /// ConfirmConfig defaults are static, so the texts set here are shared by the whole app.
        /// </summary>
        public void InitializeText()
        {
            // Texts are looked up under namespace "Evrinor" and the BaseViewModel type name, so
            // these keys must exist there.
            var binder = new MvxLanguageBinder("Evrinor", typeof(Evrinor.Core.ViewModels.BaseViewModel).Name);

            Acr.UserDialogs.ConfirmConfig.DefaultCancelText = binder.GetText("CancelText");
            Acr.UserDialogs.ConfirmConfig.DefaultNo = binder.GetText("NoText");
            Acr.UserDialogs.ConfirmConfig.DefaultOkText = binder.GetText("OkText");
            Acr.UserDialogs.ConfirmConfig.DefaultYes = binder.GetText("YesText");
        }

        /// <summary>
        /// Always takes the live path with the domain stored in settings. Unlike
        /// SetEvrinorServiceImp, it does not check for the test prefix, so a stored "testdomain..."
        /// value reaches the profile and URL unchanged.
        /// </summary>
        public void SetDefaultEvrinorServiceImp()
        {
            var evrinorSettingsService = Mvx.Resolve<IEvrinorSettingsService>();

            string domain = evrinorSettingsService.Domain;

            RegisterEvrinorProfile(domain);
            // Must follow RegisterEvrinorProfile, because it resolves the profile that was just
            // registered.
            Mvx.RegisterSingleton<IEvrinorRestService>(new EvrinorRestService(Mvx.Resolve<IEvrinorProfile>().RenderBaseUrl(domain)));
            // This registration is guarded, so cache instances that already exist are kept.
            RegisterCacheService();
            RegisterRefitServices();
        }

        //We would like to have we this factory construct these classes. But I am not sure if it is possible to use parameters in it with injection.
        //That is why I used the old fassion of convienence.
        public void SetEvrinorServiceImp(string domain)
        {
            //We see if the domain contains the test prefix to see if we need to do much
            if (domain.StartsWith(TEST_DOMAIN_PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                // For example, "testdomainnorth" becomes Substring(10), which is "north".
                domain = domain.Substring(TEST_DOMAIN_PREFIX.Length); //We strip the domain from the test prefix, but we keep the rest.

                RegisterEvrinorProfile(domain);

                // Replaces any live registrations with stubs. No IEvrinorRestService is registered
                // on this path.
                RegisterStubServices();
            }
            else
            {
                // A domain without the prefix is used unchanged for the profile, the base URL and
                // the geocoding key.
                RegisterEvrinorProfile(domain);

                // Must come after RegisterEvrinorProfile, which supplies the profile used to build
                // the base URL.
                Mvx.RegisterSingleton<IEvrinorRestService>(new EvrinorRestService(Mvx.Resolve<IEvrinorProfile>().RenderBaseUrl(domain)));

                // Besides binding the live services, this starts the queue service and builds
                // geocoding with the profile's key.
                RegisterRefitServices();
            }
        }

        /// <summary>
        /// Registers the survey service and the profile built by ProfileFactory for the domain. The
        /// profile then adds its own customer-specific services and terminology. Both callers run
        /// this before anything that reads IEvrinorProfile.
        /// </summary>
        private void RegisterEvrinorProfile(string domain)
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvriNorSurveyService, DefaultCloudSurveyService>();

            // Registering an instance replaces any earlier profile, so switching the domain
            // affects every later resolve.
            Mvx.RegisterSingleton<IEvrinorProfile>(ProfileFactory.Create(domain));

            IEvrinorProfile profile;
            if (Mvx.TryResolve(out profile))
            {
                profile.RegisterCustomerServiceImplementations();
                profile.RegisterTerminology();
            }
            else
            {
                // If the profile can't be resolved, nothing customer-specific is registered; the
                // method only logs and returns.
                Mvx.Resolve<ILogService>().Error($"Could not find the EvriNor profile. We are not registring anything");
            }
        }

        private static void RegisterStubServices()
        {
            Mvx.LazyConstructAndRegisterSingleton<IRouteService, RouteStubService>();
            Mvx.LazyConstructAndRegisterSingleton<IDeliveryService, DeliveryStubService>();
            Mvx.LazyConstructAndRegisterSingleton<IUserService, UserStubService>();
            Mvx.LazyConstructAndRegisterSingleton<IServiceCentreService, ServiceCentreStubService>();
            Mvx.LazyConstructAndRegisterSingleton<IHealthService, HealthStubService>();
            // Here the container builds GoogleGeocodingService itself, without the profile's API
            // key.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorGeocodingService, GoogleGeocodingService>();
        }

        private static void RegisterRefitServices()
        {
            Mvx.LazyConstructAndRegisterSingleton<IRouteService, RouteService>();
            Mvx.LazyConstructAndRegisterSingleton<IDeliveryService, DeliveryService>();
            Mvx.LazyConstructAndRegisterSingleton<IUserService, UserService>();
            Mvx.LazyConstructAndRegisterSingleton<IServiceCentreService, ServiceCentreService>();
            Mvx.LazyConstructAndRegisterSingleton<IHealthService, HealthService>();

            Mvx.LazyConstructAndRegisterSingleton<IQueueStorage, QueueAkavacheStorage<FinishStopQueueTask, DummyTask>>();
            // Resolve throws if no IQueueService is registered. The queue is started again each
            // time this method runs.
            Mvx.Resolve<IQueueService>().Start(true, 1, 10);

            // The key is read when the geocoding service is first resolved, so a profile must be
            // registered by then, as RegisterEvrinorProfile ensures in both callers.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorGeocodingService>(() => new GoogleGeocodingService(Mvx.Resolve<IEvrinorProfile>().GeocodingAPIKey));
        }

        /// <summary>
        /// Each cache is registered only if it is missing, so repeated calls from Initialize and
        /// SetDefaultEvrinorServiceImp keep the existing instances.
        /// </summary>
        private static void RegisterCacheService()
        {
            if (!Mvx.CanResolve<ISecureLiveCacheService>())
            {
                Mvx.RegisterSingleton<ISecureLiveCacheService>(() => new SecureLiveCacheService());
            }

            if (!Mvx.CanResolve<ILocalLiveCacheService>())
            {
                Mvx.RegisterSingleton<ILocalLiveCacheService>(() => new LocalLiveCacheService());
            }
        }
    }
}
