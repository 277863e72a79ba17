using System;
using System.Globalization;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using EvriNor.Mobile.Core.Platforms.Android.Services;
using EvriNor.Mobile.Core.Platforms.Android.Views.Initializers;
using EvriNor.Mobile.Core;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Services;
using Xunit;

namespace MobileCore.Tests
{
    public class CoreServicesTests
    {
        [Fact]
        public void SwitchingTheLocaleReportsTheCultureToTheApp()
        {
            var previous = CultureInfo.CurrentUICulture;
            CultureInfo reported = null;
            CoreLib.CultureSetupHandler = culture => reported = culture;
            try
            {
                var service = new LocalizeService();
                service.SetLocale(new CultureInfo("nl-NL"));

                Assert.Equal("nl-NL", reported.Name);
                Assert.Equal("nl-NL", service.GetCurrentCultureInfo().Name);
            }
            finally
            {
                CoreLib.CultureSetupHandler = null;
                new LocalizeService().SetLocale(previous);
            }
        }

        [Fact]
        public void PermanentConnectRunsThePublishedWorkOnceForEverySubscriber()
        {
            var runs = 0;
            var creation = Observable.Start(() => ++runs, ImmediateScheduler.Instance).PublishLast().PermanentConnect();

            Assert.Equal(1, runs);
            Assert.Equal(1, creation.Wait());
            Assert.Equal(1, creation.Wait());
            Assert.Equal(1, runs);
        }
    }
}
