/*
 * Supplies the default settings shared by every customer profile; each concrete profile must
 * implement RegisterCustomerServiceImplementations and overrides only the values it changes.
 * Settings with an initializer are set once per instance, while expression-bodied ones are
 * computed on each read. The base URL comes from the EVRINOR_API_URL environment variable when it
 * holds text, otherwise from the domain, and subclasses reuse ConfiguredApiUrl to keep that
 * override.
 */
using System;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.ReporterExtensions;

namespace Evrinor.Service.Customerlogic.Cloud
{
    public abstract class BaseProfile : IEvrinorProfile
    {
        #region Overrides of EvrinorProfile

        /// <inheritdoc/>
        public abstract void RegisterCustomerServiceImplementations();

        public virtual ClaimProfile CalculationProfile { get; } = ClaimProfile.ClaimOnly;
        public virtual bool DisplayParcelId { get; } = false;
        public virtual bool AllowRandomDeliveries { get; } = false;
        /// <summary>
        /// The default cadence is 30 seconds for both uploads and polling; DorvaBex lengthens it to
        /// ten minutes and DravarioExpress to five.
        /// </summary>
        public virtual TimeSpan LocationUploadDelay => TimeSpan.FromSeconds(30);
        public virtual TimeSpan RoutePollingInterval => TimeSpan.FromSeconds(30);
        public virtual TimeSpan RoutePollingWhenRecalculationIsActive => TimeSpan.FromSeconds(6);
        public virtual TimeSpan MaxTimeCacheExpiration => TimeSpan.FromMinutes(15);
        public virtual TimeSpan RouteUpdateShutdownThreshold => TimeSpan.FromHours(4);
        public virtual bool ShowCalculator { get; } = false;
        public virtual bool AddAddress => false;
        public virtual bool AllowUncleansedStops => false;
        public virtual bool AllowSavingOfPassword => true;
        public virtual string GeocodingAPIKey => "";
        public virtual string GeocodeCountry => "Nederland";

        public virtual Questionary PreClaimSurvey => null;
        public virtual Questionary PreReleaseSurvey => null;

        /// <inheritdoc/>
        public virtual bool AskChangeStartLocation => false;

        /// <inheritdoc/>
        public virtual bool ChangeEndLocation => false;

        /// <summary>
        /// The EVRINOR_API_URL environment variable, when set, replaces the domain's address (e.g. to
        /// use a test server).
        /// </summary>
        public const string ApiUrlSetting = "EVRINOR_API_URL";

        /// <inheritdoc/>
        public virtual string RenderBaseUrl(string domain) => ConfiguredApiUrl ?? $"https://{domain}.evrinor.example";

        /// <summary>
        /// The variable is read from the environment on every access, not cached. The property
        /// pattern rejects both a missing and an empty variable and returns null, so callers can
        /// fall back with ??. A whitespace-only value passes and is used as the URL.
        /// </summary>
        protected static string ConfiguredApiUrl =>
            Environment.GetEnvironmentVariable(ApiUrlSetting) is { Length: > 0 } url ? url : null;

        /// <inheritdoc/>
        public virtual bool AllowShowingOfMap => true;
        public virtual bool AskIfDeviateFromRoute => true;
        public virtual bool IsLocationServiceRequired { get; } = false;

        public virtual void RegisterTerminology()
        {
            // When no terminology builder is registered, nothing is loaded and no exception is
            // raised.
            Mvx.TryResolve(out IMvxTerminologyProviderBuilder builder);
            builder?.LoadResources(string.Empty);
        }

        public virtual bool GroupedHandlingSupported { get; } = false;
        public virtual bool UseConfigurationService => true;

        #endregion Overrides of EvrinorProfile
    }
}
