/*
 * Builds the app's dependency container at start-up. The constructor starts App Center analytics
 * and crash reporting, routes the core library's culture changes to the resource class, and starts
 * Akavache. It then fills Splat's Locator with the services, storage classes, initializers,
 * factories and converters that the rest of the app resolves. Most entries use Register, so each
 * lookup runs the lambda again and returns a fresh object. Only the driving service, the location
 * processor and the REST API client use RegisterLazySingleton, which builds one instance on first
 * lookup and returns that same instance after that.
 */
using Akavache;
using BruTile;
using Courier.Converters;
using Courier.Converters.Dto;
using Courier.Converters.Dto.Interfaces;
using Courier.Converters.Dto.Json;
using Courier.Converters.Dto.Surveys;
using Courier.Converters.Dto.Surveys.Advanced;
using Courier.Converters.Dto.Surveys.Advanced.Interfaces;
using Courier.Converters.Dto.Surveys.Interfaces;
using Courier.Converters.Interfaces;
using Courier.Converters.Json;
using Courier.Factory;
using Courier.Factory.Exceptions;
using Courier.Factory.Exceptions.Interfaces;
using Courier.Factory.Interfaces;
using Courier.Factory.Service;
using Courier.Factory.Service.Interfaces;
using Courier.Factory.ViewModel;
using Courier.Factory.ViewModel.Interfaces;
using Courier.Services;
using Courier.Services.Audio;
using Courier.Services.Auth;
using Courier.Services.Auth.Interfaces;
using Courier.Services.Eta;
using Courier.Services.Eta.Interfaces;
using Courier.Services.Exception;
using Courier.Services.Exception.Interfaces;
using Courier.Services.Interfaces;
using Courier.Services.Localization;
using Courier.Services.Localization.Interfaces;
using Courier.Services.Location;
using Courier.Services.Location.Interfaces;
using Courier.Services.Map;
using Courier.Services.Map.Interfaces;
using Courier.Services.RouteServices;
using Courier.Services.RouteServices.Interfaces;
using Courier.Services.Rest;
using Courier.Services.Rest.Interfaces;
using Courier.Services.StopCompletion;
using Courier.Services.StopCompletion.Interfaces;
using Courier.Storage;
using Courier.Storage.Interfaces;
using Courier.ViewModels.Initializers;
using Courier.ViewModels.Initializers.Interfaces;
using Mapsui.Fetcher;
using Mapsui.Rendering;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Refit;
using EvriNor.Mobile.Core;
using EvriNor.Mobile.Core.Services;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;
using System.Collections.Generic;

namespace Courier
{
    /// <summary>
    /// Holds no state of its own. Constructing it is what wires up the container, so it must be
    /// created before any code calls Locator.Current.GetService for these types; Splat returns null
    /// for a type that has no registration.
    /// </summary>
    public class App
    {
        /// <summary>
        /// The steps run in a fixed order: telemetry first, then the culture hook, then the cache
        /// library, and the container registrations last.
        /// </summary>
        public App()
        {
            // Starts App Center with only the Analytics and Crashes services. This runs before any
            // other set-up step, so both services are already running while the registration code
            // below executes.
            AppCenter.Start("android=<android-app-secret>;ios=<ios-app-secret>",
                typeof(Analytics), typeof(Crashes));

            // Stores a callback on the core library. Whenever the library invokes it with a
            // CultureInfo, that culture is assigned to AppResources.Culture, so resource strings
            // looked up afterwards come from that culture.
            CoreLib.CultureSetupHandler = ci => Resources.AppResources.Culture = ci;
            
            // Starts Akavache with an application name; nameof turns Courier into the literal
            // "Courier". Akavache uses this name when placing its cache storage, so changing it
            // would point the cache at a different location from the data saved under the current
            // name.
            Registrations.Start(nameof(Courier));
            
            // Splat returns the most recent registration for a type. Anything registered from here
            // on therefore takes precedence over an earlier registration of the same interface.
            RegisterDependencies();
        }

        /// <summary>
        /// Registering only stores the lambdas and builds nothing. The order of the groups below
        /// therefore does not decide what gets built first. What matters is that every group is in
        /// place before anything resolves from them.
        /// </summary>
        private static void RegisterDependencies()
        {
            RegisterServices();

            RegisterStorage();

            RegisterInitializers();

            RegisterFactories();

            RegisterConverters();

            // The REST API client is a lazy singleton. On first lookup, Refit builds an
            // implementation of the interface over an HttpClient that the registered
            // IHttpClientFactory creates for the given base address, and every later lookup gets
            // that same client. Request and response bodies go through Newtonsoft.Json, with the
            // three listed converters added, so the types they handle skip the default handling.
            // IHttpClientFactory is resolved inside the lambda, so it only has to be registered by
            // the time the API is first requested.
            Locator.CurrentMutable.RegisterLazySingleton(() => RestService.For<IEvrinorApi>(
                Locator.Current.GetService<IHttpClientFactory>().Create("https://api.routes.example/api"),
                new RefitSettings
                {
                    ContentSerializer = new NewtonsoftJsonContentSerializer(
                        new JsonSerializerSettings
                        {
                            Converters = new List<JsonConverter>
                            {
                                new TimeSpanJsonConverter(),
                                new ComponentDtoJsonConverter(),
                                new ConditionDtoJsonConverter()
                            }
                        })
                }));
        }

        /// <summary>
        /// Registers the app services. Every entry here is transient except DrivingService and
        /// LocationProcessor. A transient service that must share data with other consumers cannot
        /// keep it in its own instance fields, because each consumer gets a separate object.
        /// </summary>
        private static void RegisterServices()
        {
            // A new LoggingService is built on every lookup, each time with the constructor flag
            // set to false.
            Locator.CurrentMutable.Register<ILoggingService>(() => new LoggingService(false));

            // DrivingService and LocationProcessor are each built once, on first lookup, and then
            // shared by every consumer. Any state either one holds is seen by all code that
            // resolves it.
            Locator.CurrentMutable.RegisterLazySingleton<IDrivingService>(() => new DrivingService());

            Locator.CurrentMutable.RegisterLazySingleton<ILocationProcessor>(() => new LocationProcessor());

            Locator.CurrentMutable.Register<IAuthService>(() => new AuthService());

            Locator.CurrentMutable.Register<IAvailableRoutesService>(() => new AvailableRoutesService());

            Locator.CurrentMutable.Register<IRouteFetchService>(() => new RouteFetchService());

            // The general, login, authorized and password-reset exception services are registered
            // under separate interfaces. Consumers get the variant that matches the interface they
            // ask for, not one shared handler.
            Locator.CurrentMutable.Register<IExceptionService>(() => new ExceptionService());

            Locator.CurrentMutable.Register<ILoginExceptionService>(() => new LoginExceptionService());

            Locator.CurrentMutable.Register<IAuthorizedExceptionService>(() => new AuthorizedExceptionService());

            Locator.CurrentMutable.Register<IMapService>(() => new MapService());
            
            // The tile schema and the data and render fetch strategies implement BruTile and
            // Mapsui interfaces. They are transient, so each map that resolves them gets its own
            // instances.
            Locator.CurrentMutable.Register<ITileSchema>(() => new LoopedTileSchema());
            
            Locator.CurrentMutable.Register<IDataFetchStrategy>(() => new LoopedFetchStrategy());
            
            Locator.CurrentMutable.Register<IRenderFetchStrategy>(() => new LoopedRenderStrategy());

            Locator.CurrentMutable.Register<IAppCenterService>(() => new AppCenterService());

            Locator.CurrentMutable.Register<IAssignmentService>(() => new AssignmentService());

            Locator.CurrentMutable.Register<ILocationService>(() => new LocationService());

            Locator.CurrentMutable.Register<IRouteStarterService>(() => new RouteStarterService());

            Locator.CurrentMutable.Register<ITimeCalculationService>(() => new TimeCalculationService());

            Locator.CurrentMutable.Register<ITimeCalculationBaseResolver>(() => new TimeCalculationBaseResolver());

            Locator.CurrentMutable.Register<IDoneTimeCalculator>(() => new DoneTimeCalculator());

            // A new ServerSentEventsService is built on every lookup. Code that needs one shared
            // event stream must hold on to the instance it received; resolving again gives a
            // different object.
            Locator.CurrentMutable.Register<IServerSentEventsService>(() => new ServerSentEventsService());

            Locator.CurrentMutable.Register<ILocalizedImageService>(() => new LocalizedImageService());

            Locator.CurrentMutable.Register<IRoutePreparationMapUpdater>(() => new RoutePreparationMapUpdater());

            Locator.CurrentMutable.Register<IFileUploadService>(() => new FileUploadService());

            Locator.CurrentMutable.Register<ICompletedStopUploadService>(() => new CompletedStopUploadService());

            Locator.CurrentMutable.Register<IPasswordResetService>(() =>new PasswordResetService());
            
            Locator.CurrentMutable.Register<IPasswordResetExceptionService>(() =>new PasswordResetExceptionService());

            Locator.CurrentMutable.Register<IEtaContainerService>(() => new EtaContainerService());
            
            Locator.CurrentMutable.Register<IConnectivityService>(() => new ConnectivityService());
            
            Locator.CurrentMutable.Register<ICompletionUploadService>(() =>new CompletionUploadService());
            
            Locator.CurrentMutable.Register<IStopAnswersUploadService>(() =>new StopAnswersUploadService());
            
            Locator.CurrentMutable.Register<IGroupingUploadService>(() => new GroupingUploadService());

            Locator.CurrentMutable.Register<IAnswersService>(() => new AnswersService());
            
            Locator.CurrentMutable.Register<ILocalizationSetupService>(() => new LocalizationSetupService());

            Locator.CurrentMutable.Register<IDistanceService>(() => new DistanceService());
            
            Locator.CurrentMutable.Register<IUploadService>(() => new UploadService());

            Locator.CurrentMutable.Register<IArrivalService>(() => new ArrivalService());

            Locator.CurrentMutable.Register<IArrivalUploadService>(() => new ArrivalsUploadService());

            Locator.CurrentMutable.Register<ICompletionCommandService>(() => new CompletionCommandService());

            Locator.CurrentMutable.Register<ILogoutService>(() => new LogoutService());

            Locator.CurrentMutable.Register<ISynchronisationService>(() => new SynchronisationService());

            Locator.CurrentMutable.Register<IAudioService>(() => new AudioService());

            Locator.CurrentMutable.Register<IScanAudioService>(() => new ScanAudioService());

            Locator.CurrentMutable.Register<IRouteMerger>(() => new RouteMerger());

            Locator.CurrentMutable.Register<IRouteCompletionTracker>(() => new RouteCompletionTracker());

            Locator.CurrentMutable.Register<IRouteItemCalculationService>(() => new RouteItemCalculationService());

            Locator.CurrentMutable.Register<IFeedbackService>(() =>new FeedbackService());
        }

        /// <summary>
        /// Every storage class is transient. Two consumers never share a storage object, so data
        /// written through one instance reaches the other only through whatever backing store the
        /// class writes to.
        /// </summary>
        private static void RegisterStorage()
        {
            Locator.CurrentMutable.Register<IUserStorage>(() => new UserStorage());

            Locator.CurrentMutable.Register<IRouteStorage>(() => new RouteStorage());

            Locator.CurrentMutable.Register<ICompletedStopsStorage>(() =>new CompletedStopsStorage());

            Locator.CurrentMutable.Register<ILocationsStorage>(() =>new LocationsStorage());

            Locator.CurrentMutable.Register<IRouteFetchStorage>(() =>new RouteFetchStorage());

            Locator.CurrentMutable.Register<IStopAnswersStorage>(() => new StopAnswersStorage());

            Locator.CurrentMutable.Register<IArrivalsStorage>(() => new ArrivalsStorage());

            Locator.CurrentMutable.Register<IAnswersStorage>(() => new AnswersStorage());
            
            Locator.CurrentMutable.Register<INotDrivingPopupDismissalStorage>(() =>new NotDrivingNotDrivingPopupDismissalStorage());

            Locator.CurrentMutable.Register<IUpdateAttemptStorage>(() => new UpdateAttemptStorage());
        }

        /// <summary>
        /// Registers the view-model initializers for the general page, login, logout and
        /// password-reset pages, one new instance per lookup.
        /// </summary>
        private static void RegisterInitializers()
        {
            Locator.CurrentMutable.Register<IPageViewModelInitializer>(() => new PageViewModelInitializer());

            Locator.CurrentMutable.Register<ILoginViewModelInitializer>(() => new LoginViewModelInitializer());

            Locator.CurrentMutable.Register<ILogoutPageViewModelInitializer>(() => new LogoutPageViewModelInitializer());

            Locator.CurrentMutable.Register<IPasswordResetPageViewModelInitializer>(() => new PasswordResetPageViewModelInitializer());
        }

        /// <summary>
        /// Registers the factories, each transient, so every lookup gets a new factory object.
        /// </summary>
        private static void RegisterFactories()
        {
            Locator.CurrentMutable.Register<IUserFactory>(() => new UserFactory());

            Locator.CurrentMutable.Register<IRouteManagerFactory>(() => new RouteManagerFactory());

            Locator.CurrentMutable.Register<IViewModelsFactory>(() => new ViewModelsFactory());

            Locator.CurrentMutable.Register<IStopViewModelFactory>(() => new StopViewModelFactory());

            Locator.CurrentMutable.Register<IRouteItemDetailsViewModelFactory>(() => new RouteItemDetailsViewModelFactory());

            Locator.CurrentMutable.Register<ICompletedStopsCachingServiceFactory>(() => new CompletedStopsCachingServiceFactory());

            Locator.CurrentMutable.Register<IServerSentEventsServiceFactory>(() => new ServerSentEventsServiceFactory());

            Locator.CurrentMutable.Register<IRouteReceiverFactory>(() => new RouteReceiverFactory());

            Locator.CurrentMutable.Register<IRouteStopServiceFactory>(() => new RouteStopServiceFactory());

            Locator.CurrentMutable.Register<ISurveyExceptionServiceFactory>(() => new SurveyExceptionServiceFactory());

            // This is the factory that the API client lambda resolves on its first lookup.
            // Swapping this registration changes how the shared API client's HttpClient is
            // created, but only if the swap happens before that first lookup.
            Locator.CurrentMutable.Register<IHttpClientFactory>(() => new HttpClientFactory());

            Locator.CurrentMutable.Register<IStopAnswersCachingServiceFactory>(() => new StopAnswersCachingServiceFactory());

            Locator.CurrentMutable.Register<IUploadManagerFactory>(() => new UploadManagerFactory());

            Locator.CurrentMutable.Register<IExceptionServiceFactory>(() => new ExceptionServiceFactory());

            Locator.CurrentMutable.Register<IAuthorizedExceptionServiceFactory>(() => new AuthorizedExceptionServiceFactory());

            // The exception services are registered both directly and through factories, in
            // separate entries. Changing one of these registrations does not change the other.
            Locator.CurrentMutable.Register<ILoginExceptionServiceFactory>(() => new LoginExceptionServiceFactory());

            Locator.CurrentMutable.Register<IPasswordResetExceptionServiceFactory>(() => new PasswordResetExceptionServiceFactory());

            Locator.CurrentMutable.Register<IArrivalsCachingServiceFactory>(() => new ArrivalsCachingServiceFactory());

            Locator.CurrentMutable.Register<IRouteProviderFactory>(() => new RouteProviderFactory());

            Locator.CurrentMutable.Register<IRouteItemParametersFactory>(() => new RouteItemParametersFactory());
        }

        /// <summary>
        /// Registers the converters between DTOs, models and view models, one new instance per
        /// lookup. A converter therefore keeps no state from one lookup to the next.
        /// </summary>
        private static void RegisterConverters()
        {
            Locator.CurrentMutable.Register<IAvailableRouteViewModelConverter>(() => new AvailableRouteViewModelConverter());

            Locator.CurrentMutable.Register<IAvailableRouteDtoConverter>(() => new AvailableRouteDtoConverter());

            Locator.CurrentMutable.Register<IAddressConverter>(() => new AddressConverter());

            Locator.CurrentMutable.Register<ITimeConstraintConverter>(() => new TimeConstraintConverter());

            Locator.CurrentMutable.Register<IAssignmentTypeConverter>(() => new AssignmentTypeConverter());

            Locator.CurrentMutable.Register<IStopViewTypeConverter>(() => new StopViewTypeConverter());

            Locator.CurrentMutable.Register<ICustomClaimDtoConverter>(() => new CustomClaimDtoConverter());

            Locator.CurrentMutable.Register<ICapturedGeolocationDtoConverter>(() => new CapturedGeolocationDtoConverter());

            Locator.CurrentMutable.Register<ITourWorkloadDtoConverter>(() => new TourWorkloadDtoConverter());

            Locator.CurrentMutable.Register<ITimeConstraintTypeDtoConverter>(() => new TimeConstraintTypeDtoConverter());

            Locator.CurrentMutable.Register<ITourTaskTypeDtoConverter>(() => new TourTaskTypeDtoConverter());

            Locator.CurrentMutable.Register<ICompletedStopDtoConverter>(() => new CompletedStopDtoConverter());

            Locator.CurrentMutable.Register<ICompletedAssignmentDtoConverter>(() => new CompletedAssignmentDtoConverter());

            Locator.CurrentMutable.Register<IRouteStatusDtoConverter>(() => new RouteStatusDtoConverter());

            Locator.CurrentMutable.Register<IAddressDtoConverter>(() => new AddressDtoConverter());

            Locator.CurrentMutable.Register<IVehicleTypeDtoConverter>(() => new VehicleTypeDtoConverter());

            Locator.CurrentMutable.Register<ISurveyDtoConverter>(() => new SurveyDtoConverter());

            Locator.CurrentMutable.Register<ISurveyAnswerConverter>(() => new SurveyAnswerConverter());

            Locator.CurrentMutable.Register<INavigationDecisionDtoConverter>(() => new NavigationDecisionDtoConverter());

            Locator.CurrentMutable.Register<IAnswerDtoConverter>(() => new AnswerDtoConverter());

            // The advanced survey condition converter is registered here for code that resolves it
            // from the container. It is separate from the JSON condition converter that is passed
            // directly into the API client's serializer settings.
            Locator.CurrentMutable.Register<IAdvancedConditionDtoConverter>(() => new AdvancedConditionDtoConverter());

            Locator.CurrentMutable.Register<IArrivalDtoConverter>(() => new ArrivalDtoConverter());

            Locator.CurrentMutable.Register<IDistanceConverter>(() => new DistanceConverter());

            // This is the last registration. After RegisterDependencies returns, the container
            // holds every type the constructor sets up, and nothing in this class has been
            // resolved yet.
            Locator.CurrentMutable.Register<IDurationConverter>(() => new DurationConverter());
        }
    }
}
