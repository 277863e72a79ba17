using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Akavache;
using Akavache.Sqlite3;
using Backend;
using Courier.Models;
using Courier.Services.Interfaces;
using Courier.Services.Location.Interfaces;
using Courier.Storage.Interfaces;
using EvriNor.Mobile.Core.Platforms.Android.Services;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using EvriNor.Mobile.Scan.Models;
using EvriNor.Mobile.Scan.Services.Interfaces;
using Microsoft.AspNetCore.Builder;
using ReactiveUI;
using Splat;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Courier.Tests
{
    /// <summary>
    /// Hosts the back-end stand-in on a free port of 127.0.0.1 and starts the app against it as the
    /// Android application does: the shared core's services, then the app, then the platform
    /// services, here small doubles. The app's cache lives in a folder of its own.
    /// </summary>
    public sealed class CourierAppFixture : IDisposable
    {
        private static readonly string[] Settings = { "COURIER_API_URL", "COURIER_UPDATES_URL" };

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "Courier.Tests." + Guid.NewGuid().ToString("N"));
        private readonly Dictionary<string, string> _previousSettings = Settings.ToDictionary(name => name, Environment.GetEnvironmentVariable);
        private readonly WebApplication _server;

        public CourierAppFixture()
        {
            // One thread stands in for the UI thread that the app moves its page updates to, and
            // takes the work the app moves off it too, so that the app's steps keep their order.
            // Outside test mode, ReactiveUI keeps them for every thread, not just this one.
            ModeDetector.OverrideModeDetector(new AppMode());
            RxApp.MainThreadScheduler = Main;
            RxApp.TaskpoolScheduler = Main;
            _server = BackendServer.Create(new[] { "--urls", "http://127.0.0.1:0", $"--{BackendServer.StateSetting}={Path.Combine(_folder, "server")}" });
            _server.StartAsync().GetAwaiter().GetResult();
            foreach (var setting in Settings)
            {
                Environment.SetEnvironmentVariable(setting, _server.Urls.Single() + "/api");
            }

            Locator.CurrentMutable.Register<ILocalizeService>(() => new LocalizeService());
            Locator.CurrentMutable.Register<IFirebaseAuthService>(() => new FirebaseAuthService());
            Locator.CurrentMutable.Register<IAuthTokenService>(() => new AuthTokenService());
            new App();
            BlobCache.LocalMachine = new SQLitePersistentBlobCache(Path.Combine(_folder, "cache"));

            Locator.CurrentMutable.RegisterConstant<INavigationService>(Navigation);
            Locator.CurrentMutable.RegisterConstant<INativeLocationManager>(Device);
        }

        public static EventLoopScheduler Main { get; } = new EventLoopScheduler(start => new Thread(start) { Name = "main", IsBackground = true });

        public Navigator Navigation { get; } = new Navigator();

        public Gps Device { get; } = new Gps();

        /// <summary>
        /// What the server keeps of what was posted, read once it holds what the check wants (or
        /// the wait is over).
        /// </summary>
        public JsonNode Posted(Func<JsonNode, bool> holds)
        {
            for (var deadline = DateTime.UtcNow.AddSeconds(20); ; Thread.Sleep(100))
            {
                JsonNode posted = null;
                try
                {
                    posted = JsonNode.Parse(File.ReadAllText(Path.Combine(_folder, "server", "courier.json")))["posted"];
                }
                catch (Exception e) when (e is IOException || e is JsonException)
                {
                    // Not written yet, or being written.
                }

                if ((posted != null && holds(posted)) || DateTime.UtcNow > deadline)
                {
                    return posted;
                }
            }
        }

        public void Dispose()
        {
            // The app's route update streams are still open; they are cut after a second.
            _server.StopAsync(new CancellationTokenSource(TimeSpan.FromSeconds(1)).Token).GetAwaiter().GetResult();
            Main.Dispose();
            BlobCache.LocalMachine = null;
            RxApp.MainThreadScheduler = CurrentThreadScheduler.Instance;
            RxApp.TaskpoolScheduler = TaskPoolScheduler.Default;
            ModeDetector.OverrideModeDetector(new DefaultModeDetector());
            foreach (var (name, value) in _previousSettings)
            {
                Environment.SetEnvironmentVariable(name, value);
            }

            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>
        /// Stands in for the Android application's navigation: keeps each page asked for, which the
        /// tests then show as the views would, and reports it shown.
        /// </summary>
        public sealed class Navigator : INavigationService
        {
            public ReplaySubject<Type> Pages { get; } = new ReplaySubject<Type>();

            /// <summary>
            /// The page asked for last, with its view model if it was given one.
            /// </summary>
            public (Type Page, IPageViewModel ViewModel) Last { get; private set; }

            public IObservable<bool> Navigate<TViewModel>(TViewModel viewModel = null)
                where TViewModel : class, IPageViewModel
            {
                Last = (typeof(TViewModel), viewModel);
                Pages.OnNext(typeof(TViewModel));
                return Observable.Return(true);
            }

            public IObservable<bool> NavigateBack() => Observable.Return(true);
        }

        private sealed class AppMode : IModeDetector
        {
            public bool? InUnitTestRunner() => false;
        }

        /// <summary>
        /// The device's position: none until one is reported, which then goes on to the app as the
        /// location service hands it on.
        /// </summary>
        public sealed class Gps : INativeLocationManager
        {
            private DeviceLocation _location;

            public void Report(double latitude, double longitude)
            {
                _location = new DeviceLocation(new Coordinates(latitude, longitude), DateTimeOffset.UtcNow, null);
                Locator.Current.GetService<ILocationProcessor>().ProcessLocation(_location);
            }

            public IObservable<DeviceLocation> GetLastKnownLocation() => Observable.Return(_location);

            public void StartTrackingLocations()
            {
            }

            public void StopTrackingLocations()
            {
            }
        }
    }

    /// <summary>
    /// The camera scanner of the scanning screen, which registers itself as the scan service.
    /// </summary>
    public sealed class Scanner : IScanService
    {
        public Subject<PhysicalTag> Tags { get; } = new Subject<PhysicalTag>();

        public IObservable<PhysicalTag> ScannedTags => Tags;
    }

    /// <summary>
    /// The answers storage of a device whose disk is full at the first save and has room after.
    /// </summary>
    public sealed class FullAnswersStorage : IAnswersStorage
    {
        private bool _full = true;

        public Answers Saved { get; private set; }

        public IObservable<Unit> Save(Answers value)
        {
            if (_full)
            {
                _full = false;
                return Observable.Throw<Unit>(new IOException("No space left on device"));
            }

            Saved = value;
            return Observable.Return(Unit.Default);
        }

        public IObservable<Answers> Get() => Observable.Return(Saved);

        public IObservable<Unit> Delete()
        {
            Saved = null;
            return Observable.Return(Unit.Default);
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<CourierAppFixture>
    {
    }
}
