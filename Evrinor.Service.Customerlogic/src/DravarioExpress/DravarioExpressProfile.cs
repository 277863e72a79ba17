/*
 * Configures the DravarioExpress profile and registers DravarioExpressCustomerLogic as the
 * IEvrinorCustomerLogic singleton. Unlike the base defaults, it allows changing start and end
 * locations, adding addresses and uncleansed stops. It polls and uploads every five minutes, or
 * every 15 seconds while recalculation is active, stops route updates after two hours and skips
 * the configuration service. Its base URL keeps the environment override from BaseProfile;
 * otherwise it picks one of two fixed hosts, depending on whether the lower-cased domain contains
 * "accept".
 */
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;
using MvvmCross;
using System;

namespace Evrinor.Service.Customerlogic.DravarioExpress
{
    public sealed class DravarioExpressProfile : BaseProfile
    {
        override public void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, DravarioExpressCustomerLogic>();
        }

        /// <inheritdoc/>
        public override bool AskChangeStartLocation => true;

        /// <inheritdoc/>
        public override bool ChangeEndLocation => true;

        /// <inheritdoc/>
        public override bool AddAddress => true;

        /// <inheritdoc/>
        public override bool AllowUncleansedStops => true;

        /// <inheritdoc/>
        public override string GeocodingAPIKey => "YOUR_GEOCODING_API_KEY";

        /// <inheritdoc/>
        public override TimeSpan LocationUploadDelay => TimeSpan.FromMinutes(5);

        /// <inheritdoc/>
        public override TimeSpan RoutePollingInterval => TimeSpan.FromMinutes(5);

        /// <inheritdoc/>
        public override TimeSpan RoutePollingWhenRecalculationIsActive => TimeSpan.FromSeconds(15);

        /// <inheritdoc/>
        public override TimeSpan RouteUpdateShutdownThreshold => TimeSpan.FromHours(2);

        public override bool UseConfigurationService => false;

        /// <inheritdoc/>
        public override string RenderBaseUrl(string domain) => ConfiguredApiUrl ??
            (domain.ToLowerInvariant().Contains("accept") ? "https://preprod.delivery.example" : "https://live.delivery.example");
    }
}
