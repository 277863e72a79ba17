/*
 * Runs one end-to-end scenario of the REST client against the back end that ServerFixture starts
 * for the "server" collection. The constructor sets up the MvvmCross container for each test. It
 * gives Akavache an application name unique to this instance and registers the settings, caches,
 * version and profile. Dispose deletes the cache folder made under that name. The single test
 * steps through a failed and a successful login, the service-centre list, choosing a centre and
 * claiming one of its routes, and checks each answer the server gives.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Akavache;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Service.Cache.Services;
using Evrinor.Service.Customerlogic;
using Evrinor.Service.Refit;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin;
using QualaDor.Plugins.Logger;
using Version.Plugin;
using Version.Plugin.Abstractions;
using Xunit;
using Driver = Evrinor.Core.Models.Courier;

namespace Backend.Tests
{
    /// <summary>
    /// Evrinor's REST client against the back-end stand-in, at the address the domain's profile gives,
    /// with the caches the app registers in a folder of their own.
    /// </summary>
    [Collection("server")]
    public class EvrinorTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance, so each test's cache data goes to its own folder
        /// under local application data, which Dispose later finds and deletes by this same name.
        /// </summary>
        private readonly string _applicationName = "Backend.Tests." + Guid.NewGuid().ToString("N");

        public EvrinorTests()
        {
            // Sets up the IoC provider that the Mvx.RegisterSingleton and Mvx.Resolve calls go
            // through, so it has to come before all of them.
            MvxIoCProvider.Initialize();
            BlobCache.ApplicationName = _applicationName;
            // Clears any cache instance set earlier, after the application name above has been
            // set.
            BlobCache.LocalMachine = null;
            // Loads the plugins found in the assembly that defines ILogService.
            new MvxPluginManager().LoadPlugins(new[] { typeof(ILogService).Assembly });
            // The domain matches the profile created below and the domain the test renders its URL
            // for, and the username matches the credentials the test logs in with.
            Mvx.RegisterSingleton<IEvrinorSettingsService>(new Settings { Domain = "demo", Username = "driver@example.com" });
            // Registered as factories, so each cache is built lazily on its first resolve, by
            // which time the settings above are already registered.
            Mvx.RegisterSingleton<ILocalLiveCacheService>(() => new LocalLiveCacheService());
            Mvx.RegisterSingleton<ISecureLiveCacheService>(() => new SecureLiveCacheService());
            Mvx.RegisterSingleton<IVersion>(CrossVersion.Current);
            // The test renders its base URL from this profile, for the same domain.
            Mvx.RegisterSingleton<IEvrinorProfile>(ProfileFactory.Create("demo"));
        }

        public void Dispose()
        {
            // Clears the cache reference before its folder is deleted. The path is rebuilt from
            // local application data and the per-test name, and DoNotVerify returns it even if the
            // folder was never created.
            BlobCache.LocalMachine = null;
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.DoNotVerify), _applicationName);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task ADriverLogsInAndSeesTheRoutesOfAServiceCentreUntilClaimingOne()
        {
            // Built directly rather than resolved, with the base URL that the registered profile
            // renders for the demo domain.
            var service = new EvrinorRestService(Mvx.Resolve<IEvrinorProfile>().RenderBaseUrl("demo"));

            // A wrong password has to fail with UnauthorizedAccessException before the right one
            // is tried. The successful login then returns the user's profile.
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => service.Login(new Driver("driver@example.com", "wrong")));
            var login = await service.Login(new Driver("driver@example.com", "driver123"));
            Assert.Equal("nl", login.UserProfile.ApplicationLanguage);

            var centres = await service.GetServiceCentres(default);
            // The centres have to come back in exactly this order.
            Assert.Equal(new[] { "Amsterdam", "Utrecht" }, centres.Select(centre => centre.Name));
            // Single throws if no centre, or more than one, has the code UTR.
            var utrecht = centres.Single(centre => centre.Code == "UTR");
            // Selecting a centre returns its available routes. The first one, UTR-Noord, has to
            // carry 4 parcels.
            var available = (await service.SetServiceCentre(utrecht)).RoutesAvailable;
            Assert.Equal(new[] { "UTR-Noord", "UTR-Oost" }, available.Select(route => route.Name));
            Assert.Equal(4, available[0].Parcels);

            // Claims the first route with its route date code. Selecting the same centre again
            // then has to report that route as the one in progress.
            await service.ClaimRoute("UTR-Noord", "R01", available[0].RouteDateCode);
            Assert.Equal("UTR-Noord", (await service.SetServiceCentre(utrecht)).RouteInProgress.Name);
        }

        /// <summary>
        /// The settings the app keeps (the real service is the Evrinor core's); the caches key their
        /// entries by its domain and user.
        /// </summary>
        private class Settings : IEvrinorSettingsService
        {
            public string Username { get; set; }
            public string Password { get; set; }
            public bool SavePassword { get; set; }
            public string Domain { get; set; }
            public bool AskShowMap { get; set; }
            public bool ShowMap { get; set; }
            public bool GoogleNavigationByDefault { get; set; }
            public string Language { get; set; }
            public bool SendLocationUpdates { get; set; }
            public bool ShowUnformattedAddress { get; set; }
            public void ResetSendLocationUpdates() { }
        }
    }
}
