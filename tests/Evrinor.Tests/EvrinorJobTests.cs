/*
 * Drives the Evrinor app in-process through its view models, as its navigation would show them. A
 * collection fixture creates one EvrinorApp, with an MvvmCross setup, host replacements for device
 * services and a presenter that records what is shown, and one local back-end server; both are
 * shared by every test in the collection. Each step executes a command and then waits, through
 * EvrinorApp.Next, for the presenter to record a new view model of the wanted type; Visible then
 * lets that screen load its data. BackEnd points the app at its server through environment
 * variables and reads the server's saved JSON to check what the app posted. Since the app, the
 * container and the server are shared, each test's Dispose closes the screens it opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Akavache;
using Backend;
using Evrinor.Core;
using Evrinor.Core.Helpers;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;
using Evrinor.Core.Models.ReporterExtensions;
using Evrinor.Core.PresentableModels;
using Evrinor.Core.ViewModels;
using Evrinor.Service.Customerlogic.Cloud;
using Evrinor.Service.Google.Geocoding;
using Evrinor.Service.Refit.Dtos;
using Evrinor.Service.Stubs;
using Microsoft.AspNetCore.Builder;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using Plugin.Settings;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Validation;
using QualaDor.Reporter.Plugins.MultiMedia.Domain;
using Version.Plugin;
using Version.Plugin.Abstractions;
using Xunit;
using RestObjects = Evrinor.Service.Refit.RestObjects;

namespace Evrinor.Tests
{
    /// <summary>
    /// Tests in this collection share one EvrinorApp and one BackEnd, each built once and disposed
    /// after the last test.
    /// </summary>
    [CollectionDefinition(Name)]
    public class EvrinorAppCollection : ICollectionFixture<EvrinorApp>, ICollectionFixture<BackEnd>
    {
        public const string Name = "Evrinor app";
    }

    /// <summary>
    /// The Evrinor jobs, driven through the view models as the app's navigation shows them: on the
    /// offline back-end that a "testdomain" login selects, and on the back-end stand-in that the
    /// live domains reach.
    /// </summary>
    [Collection(EvrinorAppCollection.Name)]
    public class EvrinorJobTests : IDisposable
    {
        private readonly EvrinorApp _app;
        private readonly BackEnd _backEnd;

        public EvrinorJobTests(EvrinorApp app, BackEnd backEnd)
        {
            _app = app;
            _backEnd = backEnd;
        }

        /// <summary>
        /// The screens a test opened close, as their views do: made invisible and disposed.
        /// </summary>
        public void Dispose()
        {
            // The presenter's list is locked because Show may add to it from another thread.
            lock (_app.Presenter.Shown)
            {
                foreach (var viewModel in _app.Presenter.Shown.OfType<BaseViewModel>())
                {
                    // Each screen is first made invisible, then disposed, as its view would do on
                    // closing.
                    viewModel.OnMadeInvisible();
                    viewModel.Dispose();
                }

                // Clearing leaves the next test an empty list of shown screens.
                _app.Presenter.Shown.Clear();
            }
        }

        [Fact]
        public async Task LoggingInToTheTestDomainUsesTheOfflineBackEnd()
        {
            // The test domain selects the offline services.
            var serviceCentres = await LogIn("testdomain");

            Assert.IsType<UserStubService>(Mvx.Resolve<IUserService>());
            Assert.Equal("testdomain", Mvx.Resolve<IEvrinorSettingsService>().Domain);
            Assert.NotEmpty(serviceCentres.ServiceCentres);
        }

        [Fact]
        public async Task ChoosingAServiceCentreListsTheAvailableRoutes()
        {
            var routes = await OpenAvailableRoutes("testdomain");

            Assert.True(routes.HasAvailableRoutes);
            // The offline data holds a route named Route2 whose stop text is "stops".
            Assert.Contains(routes.AvailableRoutes, r => r.Name == "Route2" && r.StopText == "stops");
        }

        [Fact]
        public async Task SelectingARouteClaimsAndStartsIt()
        {
            var route = await OpenClaimedRoute("testdomain");

            Assert.True(Mvx.Resolve<IRouteService>().HasClaimedRoute);
            Assert.NotEmpty(route.Locations);
            // Exactly one stop is marked current once the route is claimed.
            Assert.Single(route.Locations, l => l.IsCurrent);
        }

        [Fact]
        public async Task DeliveringAStopAndReleasingTheRouteEndsIt()
        {
            var route = await OpenClaimedRoute("testdomain");
            // Counted before the delivery so the reload can show exactly one fewer open stop.
            var openStops = route.Locations.Count(l => !l.Delivered);
            var stop = await OpenCurrentStop(route);
            var delivered = stop.CurrentNextStop;

            await Execute(stop.MarkAddressAsDone);
            // The current stop changes once the delivery is handled, which may happen after the
            // command has returned.
            await Eventually(() => stop.CurrentNextStop.GroupIdentifier != delivered.GroupIdentifier);
            await route.ReloadData();
            Assert.Equal(openStops - 1, route.Locations.Count(l => !l.Delivered));

            await Execute(route.ReleaseRoute);
            Assert.False(Mvx.Resolve<IRouteService>().HasClaimedRoute);
            // Releasing the route ends with a go-back hint to the presenter.
            Assert.IsType<MvxGoBackPresentationHint>(_app.Presenter.Hints.Last());
        }

        [Fact]
        public async Task TheStopQuestionaryRefusesEmptyMandatoryAnswersAndKeepsTheAnswers()
        {
            // This domain's survey asks for an outcome, then the receiver's name.
            var stop = await OpenCurrentStop(await OpenClaimedRoute("testdomainnaturals"));
            var parcel = stop.Parcels.First();

            var outcome = await _app.Next<MultipleChoiceQuestionViewModel>(() => Execute(stop.SelectParcel, parcel));
            // No option is chosen yet, so the mandatory outcome is not valid.
            Assert.False(outcome.AnswerValid);
            outcome.Items.Single(i => i.Id == "afgeleverd").ItemSelected.Execute(null);
            Assert.True(outcome.AnswerValid);

            var receiver = await _app.Next<StringQuestionViewModel>(() => Execute(outcome.NextQuestion));
            // The name is mandatory and starts out empty.
            Assert.False(receiver.AnswerValid);
            receiver.Value = "Jansen";
            Assert.True(receiver.AnswerValid);

            var filledIn = await _app.Next<FilledInQuestionsViewModel>(() => Execute(receiver.NextQuestion));
            await Execute(filledIn.FinishCurrentSurvey);
            // The answers are read back from the delivery service, not from the screen, to show
            // they were stored under the parcel.
            var stored = await Mvx.Resolve<IDeliveryService>().GetDeliveryDetails(stop.CurrentNextStop.GroupIdentifier, default);
            Assert.Equal("Jansen", stored.Parcels.Single(p => p.ParcelId == parcel.ParcelId).SurveyAnswers.Extension["naam"]);
        }

        [Fact]
        public async Task ARouteIsClaimedDeliveredAndFinishedOnTheLiveBackEnd()
        {
            // On the live path the route is refreshed as the driver pulls the list down.
            var route = await OpenClaimedRoute("demo", "UTR-Noord");
            // The route is reloaded before a stop is picked, so its locations come from the
            // back-end.
            await route.ReloadData();

            // A stop delivered ahead of the current one is resolved out of order: its screen closes.
            var ahead = await OpenStop(route, route.Locations.First(l => !l.IsCurrent));
            await FillInTheSurvey(ahead, ahead.Parcels.Single());
            await Eventually(() => _app.Presenter.Closed.Contains(ahead));

            await route.ReloadData();
            var stop = await OpenCurrentStop(route);
            // Delivering all of the current stop's parcels, and then the single parcel of the next
            // stop, leads to the synchronisation screen.
            var sync = await _app.Next<SynchronizationViewModel>(async () =>
            {
                var first = stop.CurrentNextStop.GroupIdentifier;
                foreach (var parcel in stop.Parcels)
                    await FillInTheSurvey(stop, parcel);
                // The current stop must move on before the next stop's parcel can be answered.
                await Eventually(() => stop.CurrentNextStop.GroupIdentifier != first);
                await FillInTheSurvey(stop, stop.Parcels.Single());
            });
            // Making the synchronisation screen visible leads on to the finish screen.
            var finish = await _app.Next<FinishViewModel>(() => Visible(sync));
            var routes = await Visible(await _app.Next<AvailableRoutesViewModel>(() => Execute(finish.FinishCommand)));
            await routes.ReloadData();
            // A finished route is no longer offered once the list is fetched again.
            Assert.DoesNotContain(routes.AvailableRoutes, r => r.Name == "UTR-Noord");

            // The route as the app last read it from the back-end: no stop left open.
            await route.LoadData();
            Assert.Empty(route.Locations);
            var journey = _backEnd.Journey("UTR-Noord");
            // The server's journey is completed and every leg is done.
            Assert.True((bool)journey["completed"]);
            Assert.All(journey["legs"]["tourLegs"].AsArray(), leg => Assert.True((bool)leg["done"]));
            // Deliveries are posted in the order they were made: the stop delivered ahead comes
            // first.
            Assert.Equal(new[] { "UTR-1003", "UTR-1001", "UTR-1004" }, _backEnd.Posted("deliveries").Where(d => (string)d["routeName"] == "UTR-Noord").Select(d => (string)d["parcelId"]));
        }

        [Fact]
        public async Task AnAddressIsAddedToTheRouteFromThePickedGeocodingResult()
        {
            var route = await OpenClaimedRoute("dravario", "UTR-Oost");
            // Adding an address opens the form for a new stop.
            var address = await Visible(await _app.Next<AddOrEditStopInformationViewModel>(() => Execute(route.AddNewAddress)));
            address.StreetName = "Oudegracht";
            address.City = "Utrecht";
            var results = await _app.Next<ValidateGeocodingResponsesViewModel>(() => Execute(address.AddOrUpdateStop));
            // The geocoding answer for this address holds two results; the test picks the one at
            // house number 12.
            Assert.Equal(2, results.GeocodingResults.Count);
            results.SelectedResult = results.GeocodingResults.Single(r => r.FormattedAddress.StartsWith("Oudegracht 12,"));
            await Execute(results.AddOrUpdateStop);

            // The route's next poll finds the journey recalculated, and the screen shows the address last.
            await Mvx.Resolve<IDeliveryService>().GetLatestRouteStatusAndSendAnUpdateMessage(route.Route.Name, route.Route.Code, route.Route.RouteDateCode, default);
            await Eventually(() => route.Locations.Any(l => l.Location.ReadableAddress.StreetName == "Oudegracht"));
            // The new address is the last location on the route.
            var added = route.Locations.Last().Location.ReadableAddress;
            Assert.Equal(("Oudegracht", "12"), (added.StreetName, added.HouseNumber));
            await Execute(route.ReleaseRoute);
        }

        [Fact]
        public async Task AStopDeliveredWhileTheBackEndIsDownIsSentOnceItIsBack()
        {
            var route = await OpenClaimedRoute("acme", "UTR-Oost");
            var stop = await OpenCurrentStop(route);
            var delivered = stop.CurrentNextStop;

            // The server is stopped before the delivery, so it cannot be sent at once.
            _backEnd.Down();
            await Execute(stop.MarkAddressAsDone);
            await Eventually(() => stop.CurrentNextStop.GroupIdentifier != delivered.GroupIdentifier);
            // The delivery waits in the queue as one task for the route.
            Assert.Equal(1, await Mvx.Resolve<IQueueHelper>().GetAmountOfTasksForRoute(route.Route.Name, route.Route.Code, route.Route.RouteDateCode));
            // Down for longer than one call's own retries (2, 4 and 8 seconds), so the queue keeps the delivery.
            await Task.Delay(TimeSpan.FromSeconds(16));

            // Releasing the route waits until the queue has sent what it holds.
            _backEnd.Up();
            // Release is executed only after the server is up again.
            await Execute(route.ReleaseRoute);
            // Exactly one delivery for the parcel, so the retries did not post it twice.
            Assert.Single(_backEnd.Posted("deliveries"), d => (string)d["parcelId"] == delivered.Parcels.Single().ParcelId);
        }

        [Fact]
        public async Task TheEndLocationMovesToThePickedAddress()
        {
            var route = await OpenClaimedRoute("dravario", "UTR-Oost");
            // Selecting the route's end location opens its own screen, from which its address is
            // edited.
            var end = await Visible(await _app.Next<StartEndLocationViewModel>(() => Execute(route.ItemHasBeenSelected, route.Route.EndLocation)));
            var address = await Visible(await _app.Next<AddOrEditStopInformationViewModel>(() => Execute(end.EditAddress)));
            address.StreetName = "Kanaalstraat";
            address.HouseNumber = "88";
            address.City = "Utrecht";
            var results = await _app.Next<ValidateGeocodingResponsesViewModel>(() => Execute(address.AddOrUpdateStop));
            await Execute(results.AddOrUpdateStop);

            // Reloading the end location shows the chosen geocoding result.
            await end.LoadData();
            Assert.StartsWith("Kanaalstraat 88", end.Location.RawAddress);
            // The latitude is the one the server returns for the picked address.
            Assert.Equal(52.0905, end.Location.GeoLocation.Latitude);
            await Execute(route.ReleaseRoute);
        }

        /// <summary>
        /// A parcel of the route that has no geocode location is a stop of its own, without an address.
        /// </summary>
        [Fact]
        public void AParcelWithoutGeocodeLocationIsAStopWithoutAddress()
        {
            var legs = new RestObjects.Parcels();
            // A leg with only an id, done flag and empty time constraints, and no geocode
            // location.
            legs.TourLegs.Add(new RestObjects.Parcel { ParcelId = "UTR-1009", Done = true, TimeConstraints = new() });

            // Converting the legs gives a single stop with no location that holds the parcel.
            var stop = legs.ToDeliveryAddress().Single();
            Assert.Null(stop.Location);
            Assert.Equal("UTR-1009", stop.Parcels.Single().ParcelId);
        }

        private async Task<ServiceCentresViewModel> LogIn(string domain, string username = "driver", string password = "test")
        {
            // Navigation to the login screen is started and the new login view model is awaited.
            var login = await _app.Next<LoginViewModel>(() => Mvx.Resolve<IMvxNavigationService>().Navigate<LoginViewModel>());
            login.Username.Value = username;
            login.Password.Value = password;
            login.Domain.Value = domain;
            // Logging in opens the service centre list, which is then loaded.
            return await Visible(await _app.Next<ServiceCentresViewModel>(() => Execute(login.Login)));
        }

        /// <summary>
        /// Offline: the first service centre; live (a route named): driver@example.com in Utrecht.
        /// </summary>
        private async Task<AvailableRoutesViewModel> OpenAvailableRoutes(string domain, bool live = false)
        {
            // The live domains log in with the live user; the offline domains use the default
            // user.
            var serviceCentres = live ? await LogIn(domain, "driver@example.com", "driver123") : await LogIn(domain);
            // Offline, the first centre is taken; live, the centre must be named Utrecht.
            var centre = serviceCentres.ServiceCentres.First(c => !live || c.Name == "Utrecht");
            return await Visible(await _app.Next<AvailableRoutesViewModel>(() => Execute(serviceCentres.SelectServiceCentre, centre)));
        }

        private async Task<RouteViewModel> OpenClaimedRoute(string domain, string routeName = null)
        {
            // Naming a route switches to the live path.
            var routes = await OpenAvailableRoutes(domain, routeName != null);
            // With no name, the first available route is taken.
            routes.SelectedRoute = routes.AvailableRoutes.First(r => routeName == null || r.Name == routeName);
            return await Visible(await _app.Next<RouteViewModel>(() => Execute(routes.SelectRoute)));
        }

        /// <summary>
        /// Single throws unless exactly one stop is marked current.
        /// </summary>
        private Task<StopViewModel> OpenCurrentStop(RouteViewModel route) => OpenStop(route, route.Locations.Single(l => l.IsCurrent));

        private async Task<StopViewModel> OpenStop(RouteViewModel route, PresentableDeliveryAddress stop)
        {
            return await Visible(await _app.Next<StopViewModel>(() => Execute(route.ItemHasBeenSelected, stop)));
        }

        /// <summary>
        /// The demo domain's questionnaire: delivered, the receiver's name and a signature.
        /// </summary>
        private async Task FillInTheSurvey(StopViewModel stop, Parcel parcel)
        {
            // Selecting a parcel opens its survey at the outcome question.
            var outcome = await _app.Next<MultipleChoiceQuestionViewModel>(() => Execute(stop.SelectParcel, parcel));
            outcome.Items.Single(i => i.Id == "afgeleverd").ItemSelected.Execute(null);
            var receiver = await _app.Next<StringQuestionViewModel>(() => Execute(outcome.NextQuestion));
            receiver.Value = "Jansen";
            var signature = await _app.Next<SignaturePadViewModel>(() => Execute(receiver.NextQuestion));
            // A single point counts as a drawn signature.
            signature.Value = new[] { new PointFR(1, 2) };
            var filledIn = await _app.Next<FilledInQuestionsViewModel>(() => Execute(signature.NextQuestion));
            await Execute(filledIn.FinishCurrentSurvey);
            // Back on the stop, which shows the parcel answered (or has moved on to the next stop).
            await Eventually(() => stop.CurrentNextStop.Parcels.All(p => p.ParcelId != parcel.ParcelId || p.SurveyHasBeenCompleted));
        }

        /// <summary>
        /// As the view does when it comes to the front: the screen then loads its data.
        /// </summary>
        private static async Task<TViewModel> Visible<TViewModel>(TViewModel viewModel) where TViewModel : BaseAsyncViewModel
        {
            viewModel.OnMadeVisible();
            // Returns once the screen has finished loading, as signalled by the Resuming task.
            await viewModel.Resuming.Task;
            return viewModel;
        }

        private static Task Execute(ICommand command, object parameter = null)
        {
            // Async commands are awaited until they finish; other commands run synchronously and a
            // completed task is returned.
            if (command is MvxAsyncCommandBase asyncCommand)
                return asyncCommand.ExecuteAsync(parameter);
            command.Execute(parameter);
            return Task.CompletedTask;
        }

        internal static async Task Eventually(Func<bool> condition)
        {
            // The condition is checked before each wait, so one already true returns at once;
            // after 600 waits of 50 ms, about 30 seconds, the test fails.
            for (var waited = 0; !condition(); waited += 50)
            {
                Assert.True(waited < 30000, "The app did not get there in time");
                await Task.Delay(50);
            }
        }
    }

    /// <summary>
    /// The app started once, as on a device: a setup like the Android one without Android, whose
    /// host services are the small stand-ins below, then the app start. Its caches and settings
    /// live in a folder of their own that is removed afterwards.
    /// </summary>
    public sealed class EvrinorApp : IDisposable
    {
        /// <summary>
        /// A new name per run keeps each run's caches and settings in a folder of their own.
        /// </summary>
        private readonly string _applicationName = "Evrinor.Tests." + Guid.NewGuid().ToString("N");

        public EvrinorApp()
        {
            // The app is set up as on a device, but with no Android activity.
            UserDialogs.Init(null);
            BlobCache.ApplicationName = _applicationName;
            BlobCache.LocalMachine = null;
            BlobCache.Secure = null;
            // Settings are kept in a JSON file in the run's folder.
            CrossSettings.Current = new SettingsImplementation(Path.Combine(Folder, "settings.json"));

            // MvvmCross setup runs once, with the recording presenter standing in for the views.
            new HostSetup(Presenter).EnsureInitialized();
            // Starting the app must show the login screen, and the constructor waits until it
            // does.
            Next<LoginViewModel>(() => Mvx.Resolve<IMvxAppStart>().StartAsync()).GetAwaiter().GetResult();
        }

        public RecordingPresenter Presenter { get; } = new RecordingPresenter();

        /// <summary>
        /// The run's folder under local application data; DoNotVerify returns the path even when
        /// the folder is absent.
        /// </summary>
        private string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
            Environment.SpecialFolderOption.DoNotVerify), _applicationName);

        /// <summary>
        /// Runs the action and answers the view model of the given type that it has shown.
        /// </summary>
        public async Task<TViewModel> Next<TViewModel>(Func<Task> action) where TViewModel : class
        {
            // Counts the screens shown so far, so only screens shown by the action are looked at.
            int before;
            lock (Presenter.Shown)
                before = Presenter.Shown.Count;
            await action();
            TViewModel shown = null;
            await EvrinorJobTests.Eventually(() =>
            {
                lock (Presenter.Shown)
                    return (shown = Presenter.Shown.Skip(before).OfType<TViewModel>().LastOrDefault()) != null;
            });
            return shown;
        }

        public void Dispose()
        {
            BlobCache.LocalMachine = null;
            BlobCache.Secure = null;
            CrossSettings.Current = null;
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Builds the app's container and services the way the device setup does, with host
        /// replacements for Android.
        /// </summary>
        private sealed class HostSetup : MvxSetup, IMvxSetup
        {
            private readonly IMvxViewPresenter _presenter;

            public HostSetup(IMvxViewPresenter presenter)
            {
                _presenter = presenter;
            }

            public IEnumerable<Assembly> ViewModelAssemblies => GetViewModelAssemblies();

            public Type StartingViewModel => typeof(LoginViewModel);

            protected override IMvxApplication CreateApp()
            {
                // The app may resolve the setup, so it is registered before the app is built.
                Mvx.RegisterSingleton<IMvxSetup>(this);
                return new App();
            }

            protected override IMvxIocOptions CreateIocOptions()
                => new MvxIocOptions { PropertyInjectorOptions = MvxPropertyInjectorOptions.MvxInject };

            protected override IMvxViewPresenter CreateViewPresenter() => _presenter;

            protected override void InitializeApp(IMvxPluginManager pluginManager, IMvxApplication app)
            {
                base.InitializeApp(pluginManager, app);
                // The app must implement this interface, or the cast throws.
                var evrinorApplication = (IMvxEvrinorApplication)app;
                // Registers the default Evrinor services before the app's text is set up.
                evrinorApplication.SetDefaultEvrinorServiceImp();
                evrinorApplication.InitializeText();
            }

            protected override void InitializeLastChance()
            {
                base.InitializeLastChance();
                // Registers a validator for each question type, some of which share one.
                Validator.RegisterValidatorFor<DateTimeQuestion, DateTimeQuestionValidator>();
                Validator.RegisterValidatorFor<DateQuestion, DateQuestionValidator>();
                Validator.RegisterValidatorFor<TimeQuestion, TimeQuestionValidator>();
                Validator.RegisterValidatorFor<StringQuestion, StringQuestionValidator>();
                Validator.RegisterValidatorFor<EnhancedStringQuestion, StringQuestionValidator>();
                Validator.RegisterValidatorFor<IntegerQuestion, IntegerQuestionValidator>();
                Validator.RegisterValidatorFor<MultipleChoiceQuestion, MultipleChoiceValidator>();
                Validator.RegisterValidatorFor<TimedMultipleChoiceQuestion, MultipleChoiceValidator>();
                Validator.RegisterValidatorFor<AlcoholQuestion, MultipleChoiceValidator>();
                // Host replacements for the device's location, last position and route updates.
                Mvx.RegisterSingleton<IVersion>(CrossVersion.Current);
                Mvx.RegisterSingleton<ILocationSettingsDetector>(new LocationAlwaysOn());
                Mvx.RegisterSingleton<ILastLocationProvider>(new NoLocationYet());
                Mvx.RegisterSingleton<IRouteMaintenanceServiceManager>(new RouteUpdates());
            }
        }

        /// <summary>
        /// Stands in for the Android presenter: keeps what navigation shows, and the hints.
        /// </summary>
        public sealed class RecordingPresenter : IMvxViewPresenter
        {
            /// <summary>
            /// Every screen that navigation shows, in the order shown; read and written under its
            /// own lock.
            /// </summary>
            public List<IMvxViewModel> Shown { get; } = new List<IMvxViewModel>();

            public List<MvxPresentationHint> Hints { get; } = new List<MvxPresentationHint>();

            /// <summary>
            /// Screens the app has closed; also locked, as closing may happen on another thread.
            /// </summary>
            public List<IMvxViewModel> Closed { get; } = new List<IMvxViewModel>();

            public Task<bool> Show(MvxViewModelRequest request)
            {
                // Each request is expected to carry its view model instance; any other kind of
                // request throws here.
                lock (Shown)
                    Shown.Add(((MvxViewModelInstanceRequest)request).ViewModelInstance);
                return Task.FromResult(true);
            }

            public Task<bool> ChangePresentation(MvxPresentationHint hint)
            {
                Hints.Add(hint);
                return Task.FromResult(true);
            }

            public Task<bool> Close(IMvxViewModel viewModel)
            {
                lock (Closed)
                    Closed.Add(viewModel);
                return Task.FromResult(true);
            }
        }

        /// <summary>Stands in for the Android location settings: location is on.</summary>
        private sealed class LocationAlwaysOn : ILocationSettingsDetector
        {
            public bool IsLocationOn() => true;

            public void TurnOnLocationIfNeeded()
            {
            }
        }

        /// <summary>
        /// Stands in for the Android foreground service: it polls the claimed route through the
        /// app's route updater, as that service does, and uploads no positions.
        /// </summary>
        private sealed class RouteUpdates : IRouteMaintenanceServiceManager
        {
            private IRouteUpdater _updater;

            public void StartRouteUpdate(string routeName, string routeCode, ulong routeDateCode)
            {
                // A new updater is resolved only when none is polling.
                if (_updater?.IsRouteUpdateRunning != true)
                {
                    _updater = Mvx.Resolve<IRouteUpdater>();
                    _updater.StartPollAndSendMessages(routeName, routeCode, routeDateCode);
                }
            }

            public void StartLocationUpload()
            {
            }

            public void ResetRouteUpdateTimer(string routeName, string routeCode, ulong routeDateCode)
            {
                // A running updater only has its shutdown timer reset; otherwise polling starts
                // again.
                if (_updater?.IsRouteUpdateRunning == true)
                    _updater.ResetShutdownTimer();
                else
                    StartRouteUpdate(routeName, routeCode, routeDateCode);
            }

            public void StopService()
            {
                _updater?.StopPollAndSendMessages();
            }
        }

        /// <summary>Stands in for the Android fused location: the device has no fix yet.</summary>
        private sealed class NoLocationYet : ILastLocationProvider
        {
            public Task<GeoLocation> GetLastKnownLocation() => Task.FromResult<GeoLocation>(null);
        }
    }

    /// <summary>
    /// The back-end stand-in on a free port of 127.0.0.1, where the app's settings point the live
    /// domains and their geocoding; what it keeps is written to a folder of its own.
    /// </summary>
    public sealed class BackEnd : IDisposable
    {
        /// <summary>
        /// The server's state lives in its own temporary folder, deleted in Dispose.
        /// </summary>
        private readonly string _stateFolder = Path.Combine(Path.GetTempPath(), "Evrinor.Tests." + Guid.NewGuid().ToString("N"));
        private readonly string _url;
        private WebApplication _server;

        public BackEnd()
        {
            // Port 0 lets the system pick a free port; that address is then kept so that a restart
            // uses the same one.
            Up("http://127.0.0.1:0");
            _url = _server.Urls.Single();
            // Environment variables point the app's API and geocoding at this server.
            Environment.SetEnvironmentVariable(BaseProfile.ApiUrlSetting, _url);
            Environment.SetEnvironmentVariable(GoogleGeocodingService.UrlSetting, _url + "/maps/api/geocode/json");
        }

        /// <summary>
        /// Stops the server while the test is running, so the app's calls to it fail.
        /// </summary>
        public void Down() => _server.StopAsync().GetAwaiter().GetResult();

        /// <summary>
        /// Starts the server again at its address, with what it kept.
        /// </summary>
        public void Up() => Up(_url);

        /// <summary>
        /// Single throws when no journey, or more than one, has that name.
        /// </summary>
        public JsonNode Journey(string name) => Kept()["journeys"].AsArray().Single(j => (string)j["journey"]["name"] == name);

        /// <summary>
        /// What the app posted under the given name, in the order it arrived.
        /// </summary>
        public JsonArray Posted(string name) => Kept()["posted"][name]?.AsArray() ?? new JsonArray();

        public void Dispose()
        {
            _server.StopAsync().GetAwaiter().GetResult();
            if (Directory.Exists(_stateFolder))
                Directory.Delete(_stateFolder, true);
        }

        private void Up(string url)
        {
            // The same state folder on each start, so a restarted server keeps what it held.
            _server = BackendServer.Create(new[] { "--urls", url, $"--{BackendServer.StateSetting}={_stateFolder}" });
            _server.StartAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Reads the saved state from file on every call, so each check sees the latest state.
        /// </summary>
        private JsonNode Kept() => JsonNode.Parse(File.ReadAllText(Path.Combine(_stateFolder, "evrinor.json")));
    }
}
