using System;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using Courier;
using Courier.Dto;
using Courier.Services.Rest.Interfaces;
using EvriNor.Mobile.Core.Platforms.Android.Services;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Courier's REST client, as the app registers it, against the back-end stand-in; the courier
    /// signs in with the Firebase stand-in.
    /// </summary>
    [Collection("server")]
    public class CourierTests
    {
        private static readonly string Today = DateTimeOffset.Now.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        private static bool _appStarted;

        public CourierTests(ServerFixture server)
        {
            if (!_appStarted)
            {
                // What the Android application registers from the shared core before it creates the app.
                Locator.CurrentMutable.Register<ILocalizeService>(() => new LocalizeService());
                Locator.CurrentMutable.Register<IFirebaseAuthService>(() => new FirebaseAuthService());
                Locator.CurrentMutable.Register<IAuthTokenService>(() => new AuthTokenService());
                new App();
                _appStarted = true;
            }
        }

        private static IEvrinorApi Api => Locator.Current.GetService<IEvrinorApi>();

        /// <summary>
        /// The back-end refuses to stop a route that is no longer in progress; the app counts that
        /// answer as the route being stopped.
        /// </summary>
        [Fact]
        public void StoppingARouteThatIsAlreadyStoppedCountsAsDone()
        {
            Locator.Current.GetService<IFirebaseAuthService>().Login("courier@example.com", "courier123").Wait();
            var starter = Locator.Current.GetService<IRouteStarterService>();

            starter.StartRoute("T-101", "ACME", "T-101-start", null, null, null).Wait();
            starter.StopRoute("T-101", "ACME", null).Wait();
            starter.StopRoute("T-101", "ACME", null).Wait();

            Assert.Equal(RouteStatusDto.Done, Api.GetAvailableRoutes(Today, Today, default).Wait()
                .Single().Tours.Single(tour => tour.Identifier == "T-101").Status);
        }
    }
}
