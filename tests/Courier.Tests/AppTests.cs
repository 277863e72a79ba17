using System;
using Courier;
using Courier.Factory.Interfaces;
using Courier.Resources;
using Courier.Services.Interfaces;
using EvriNor.Mobile.Core;
using EvriNor.Mobile.Core.Platforms.Android.Services;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;
using Xunit;

namespace Courier.Tests
{
    public class AppTests
    {
        /// <summary>
        /// Registers what the Android application registers from the shared core before it
        /// creates the app, then the app itself; the REST client it registers must resolve, as the
        /// generated client is found only through its registration.
        /// </summary>
        [Fact]
        public void TheAppRegistersItsServicesAndTheRestClient()
        {
            Locator.CurrentMutable.Register<ILocalizeService>(() => new LocalizeService());
            Locator.CurrentMutable.Register<IFirebaseAuthService>(() => new FirebaseAuthService());
            Locator.CurrentMutable.Register<IAuthTokenService>(() => new AuthTokenService());

            new App();

            Assert.NotNull(Locator.Current.GetService<IEvrinorApi>());
            Assert.NotNull(Locator.Current.GetService<ISynchronisationService>());
            Assert.Equal(new Uri("https://api.routes.example/api"), Locator.Current.GetService<IHttpClientFactory>().Create().BaseAddress);
            CoreLib.CultureSetupHandler(new System.Globalization.CultureInfo("en"));
            Assert.Equal("Yes", AppResources.Yes);
        }
    }
}
