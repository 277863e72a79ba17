using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Akavache;
using Evrinor.Core;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;
using Evrinor.Core.Models.ReporterExtensions;
using Evrinor.Core.ViewModels;
using Evrinor.Service.Stubs;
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
using Version.Plugin;
using Version.Plugin.Abstractions;
using Xunit;

namespace Evrinor.Tests
{
    [CollectionDefinition(Name)]
    public class EvrinorAppCollection : ICollectionFixture<EvrinorApp>
    {
        public const string Name = "Evrinor app";
    }

    /// <summary>
    /// The Evrinor jobs on the offline back-end that a "testdomain" login selects, driven through
    /// the view models as the app's navigation shows them.
    /// </summary>
    [Collection(EvrinorAppCollection.Name)]
    public class EvrinorJobTests
    {
        private readonly EvrinorApp _app;

        public EvrinorJobTests(EvrinorApp app)
        {
            _app = app;
        }

        [Fact]
        public async Task LoggingInToTheTestDomainUsesTheOfflineBackEnd()
        {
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
            Assert.Contains(routes.AvailableRoutes, r => r.Name == "Route2" && r.StopText == "stops");
        }

        [Fact]
        public async Task SelectingARouteClaimsAndStartsIt()
        {
            var route = await OpenClaimedRoute("testdomain");

            Assert.True(Mvx.Resolve<IRouteService>().HasClaimedRoute);
            Assert.NotEmpty(route.Locations);
            Assert.Single(route.Locations, l => l.IsCurrent);
        }

        [Fact]
        public async Task DeliveringAStopAndReleasingTheRouteEndsIt()
        {
            var route = await OpenClaimedRoute("testdomain");
            var openStops = route.Locations.Count(l => !l.Delivered);
            var stop = await OpenCurrentStop(route);
            var delivered = stop.CurrentNextStop;

            await Execute(stop.MarkAddressAsDone);
            await Eventually(() => stop.CurrentNextStop.GroupIdentifier != delivered.GroupIdentifier);
            await route.ReloadData();
            Assert.Equal(openStops - 1, route.Locations.Count(l => !l.Delivered));

            await Execute(route.ReleaseRoute);
            Assert.False(Mvx.Resolve<IRouteService>().HasClaimedRoute);
            Assert.IsType<MvxGoBackPresentationHint>(_app.Presenter.Hints.Last());
        }

        [Fact]
        public async Task TheStopQuestionaryRefusesEmptyMandatoryAnswersAndKeepsTheAnswers()
        {
            var stop = await OpenCurrentStop(await OpenClaimedRoute("testdomainnaturals"));
            var parcel = stop.Parcels.First();

            var outcome = await _app.Next<MultipleChoiceQuestionViewModel>(() => Execute(stop.SelectParcel, parcel));
            Assert.False(outcome.AnswerValid);
            outcome.Items.Single(i => i.Id == "afgeleverd").ItemSelected.Execute(null);
            Assert.True(outcome.AnswerValid);

            var receiver = await _app.Next<StringQuestionViewModel>(() => Execute(outcome.NextQuestion));
            Assert.False(receiver.AnswerValid);
            receiver.Value = "Jansen";
            Assert.True(receiver.AnswerValid);

            var filledIn = await _app.Next<FilledInQuestionsViewModel>(() => Execute(receiver.NextQuestion));
            await Execute(filledIn.FinishCurrentSurvey);
            var stored = await Mvx.Resolve<IDeliveryService>().GetDeliveryDetails(stop.CurrentNextStop.GroupIdentifier, default);
            Assert.Equal("Jansen", stored.Parcels.Single(p => p.ParcelId == parcel.ParcelId).SurveyAnswers.Extension["naam"]);
        }

        private async Task<ServiceCentresViewModel> LogIn(string domain)
        {
            var login = await _app.Next<LoginViewModel>(() => Mvx.Resolve<IMvxNavigationService>().Navigate<LoginViewModel>());
            login.Username.Value = "driver";
            login.Password.Value = "test";
            login.Domain.Value = domain;
            return await Visible(await _app.Next<ServiceCentresViewModel>(() => Execute(login.Login)));
        }

        private async Task<AvailableRoutesViewModel> OpenAvailableRoutes(string domain)
        {
            var serviceCentres = await LogIn(domain);
            return await Visible(await _app.Next<AvailableRoutesViewModel>(() => Execute(serviceCentres.SelectServiceCentre, serviceCentres.ServiceCentres.First())));
        }

        private async Task<RouteViewModel> OpenClaimedRoute(string domain)
        {
            var routes = await OpenAvailableRoutes(domain);
            routes.SelectedRoute = routes.AvailableRoutes.First();
            return await Visible(await _app.Next<RouteViewModel>(() => Execute(routes.SelectRoute)));
        }

        private async Task<StopViewModel> OpenCurrentStop(RouteViewModel route)
        {
            var current = route.Locations.Single(l => l.IsCurrent);
            return await Visible(await _app.Next<StopViewModel>(() => Execute(route.ItemHasBeenSelected, current)));
        }

        /// <summary>
        /// As the view does when it comes to the front: the screen then loads its data.
        /// </summary>
        private static async Task<TViewModel> Visible<TViewModel>(TViewModel viewModel) where TViewModel : BaseAsyncViewModel
        {
            viewModel.OnMadeVisible();
            await viewModel.Resuming.Task;
            return viewModel;
        }

        private static Task Execute(ICommand command, object parameter = null)
        {
            if (command is MvxAsyncCommandBase asyncCommand)
                return asyncCommand.ExecuteAsync(parameter);
            command.Execute(parameter);
            return Task.CompletedTask;
        }

        internal static async Task Eventually(Func<bool> condition)
        {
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
        private readonly string _applicationName = "Evrinor.Tests." + Guid.NewGuid().ToString("N");

        public EvrinorApp()
        {
            UserDialogs.Init(null);
            BlobCache.ApplicationName = _applicationName;
            BlobCache.LocalMachine = null;
            BlobCache.Secure = null;
            CrossSettings.Current = new SettingsImplementation(Path.Combine(Folder, "settings.json"));

            new HostSetup(Presenter).EnsureInitialized();
            Next<LoginViewModel>(() => Mvx.Resolve<IMvxAppStart>().StartAsync()).GetAwaiter().GetResult();
        }

        public RecordingPresenter Presenter { get; } = new RecordingPresenter();

        private string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
            Environment.SpecialFolderOption.DoNotVerify), _applicationName);

        /// <summary>
        /// Runs the action and answers the view model of the given type that it has shown.
        /// </summary>
        public async Task<TViewModel> Next<TViewModel>(Func<Task> action) where TViewModel : class
        {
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
                Mvx.RegisterSingleton<IMvxSetup>(this);
                return new App();
            }

            protected override IMvxIocOptions CreateIocOptions()
                => new MvxIocOptions { PropertyInjectorOptions = MvxPropertyInjectorOptions.MvxInject };

            protected override IMvxViewPresenter CreateViewPresenter() => _presenter;

            protected override void InitializeApp(IMvxPluginManager pluginManager, IMvxApplication app)
            {
                base.InitializeApp(pluginManager, app);
                var evrinorApplication = (IMvxEvrinorApplication)app;
                evrinorApplication.SetDefaultEvrinorServiceImp();
                evrinorApplication.InitializeText();
            }

            protected override void InitializeLastChance()
            {
                base.InitializeLastChance();
                Validator.RegisterValidatorFor<DateTimeQuestion, DateTimeQuestionValidator>();
                Validator.RegisterValidatorFor<DateQuestion, DateQuestionValidator>();
                Validator.RegisterValidatorFor<TimeQuestion, TimeQuestionValidator>();
                Validator.RegisterValidatorFor<StringQuestion, StringQuestionValidator>();
                Validator.RegisterValidatorFor<EnhancedStringQuestion, StringQuestionValidator>();
                Validator.RegisterValidatorFor<IntegerQuestion, IntegerQuestionValidator>();
                Validator.RegisterValidatorFor<MultipleChoiceQuestion, MultipleChoiceValidator>();
                Validator.RegisterValidatorFor<TimedMultipleChoiceQuestion, MultipleChoiceValidator>();
                Validator.RegisterValidatorFor<AlcoholQuestion, MultipleChoiceValidator>();
                Mvx.RegisterSingleton<IVersion>(CrossVersion.Current);
                Mvx.RegisterSingleton<ILocationSettingsDetector>(new LocationAlwaysOn());
                Mvx.RegisterSingleton<ILastLocationProvider>(new NoLocationYet());
                Mvx.RegisterSingleton<IRouteMaintenanceServiceManager>(new NoRouteMaintenance());
            }
        }

        /// <summary>
        /// Stands in for the Android presenter: keeps what navigation shows, and the hints.
        /// </summary>
        public sealed class RecordingPresenter : IMvxViewPresenter
        {
            public List<IMvxViewModel> Shown { get; } = new List<IMvxViewModel>();

            public List<MvxPresentationHint> Hints { get; } = new List<MvxPresentationHint>();

            public Task<bool> Show(MvxViewModelRequest request)
            {
                lock (Shown)
                    Shown.Add(((MvxViewModelInstanceRequest)request).ViewModelInstance);
                return Task.FromResult(true);
            }

            public Task<bool> ChangePresentation(MvxPresentationHint hint)
            {
                Hints.Add(hint);
                return Task.FromResult(true);
            }

            public Task<bool> Close(IMvxViewModel viewModel) => Task.FromResult(true);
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
        /// Stands in for the Android foreground service that polls the route and uploads the
        /// positions: there is none here.
        /// </summary>
        private sealed class NoRouteMaintenance : IRouteMaintenanceServiceManager
        {
            public void StartRouteUpdate(string routeName, string routeCode, ulong routeDateCode)
            {
            }

            public void StartLocationUpload()
            {
            }

            public void ResetRouteUpdateTimer(string routeName, string routeCode, ulong routeDateCode)
            {
            }

            public void StopService()
            {
            }
        }

        /// <summary>Stands in for the Android fused location: the device has no fix yet.</summary>
        private sealed class NoLocationYet : ILastLocationProvider
        {
            public Task<GeoLocation> GetLastKnownLocation() => Task.FromResult<GeoLocation>(null);
        }
    }
}
