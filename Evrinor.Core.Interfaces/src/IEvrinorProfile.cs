/*
 * Declares a customer profile: feature switches, polling, upload and cache timings, geocoding
 * settings, surveys asked before claiming and before releasing, and hooks that register customer
 * service implementations and terminology.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;
using System;

namespace Evrinor.Core.Interfaces
{
	public interface IEvrinorProfile
	{
		ClaimProfile CalculationProfile { get; }
		bool DisplayParcelId { get; }
		bool AllowRandomDeliveries { get; }
		/// <summary>
		/// Registers all the special and custom service implementations to be overriden
		/// </summary>
		void RegisterCustomerServiceImplementations();
		void RegisterTerminology();

		TimeSpan LocationUploadDelay { get; }

		/// <summary>
		/// There are two polling intervals, the second one applying while recalculation is active.
		/// </summary>
		TimeSpan RoutePollingInterval { get; }
		TimeSpan RoutePollingWhenRecalculationIsActive { get; }
		TimeSpan MaxTimeCacheExpiration { get; }

		TimeSpan RouteUpdateShutdownThreshold { get; }

		bool ShowCalculator { get; }
		bool AddAddress { get; }
		bool AllowUncleansedStops { get; }
		string GeocodingAPIKey { get; }
		string GeocodeCountry { get; }
		Questionary PreClaimSurvey { get; }
		Questionary PreReleaseSurvey { get; }
		bool AskChangeStartLocation { get; }

		bool ChangeEndLocation { get; }

		/// <summary>
		/// Builds the base URL from the given domain string.
		/// </summary>
		string RenderBaseUrl(string domain);
		bool AllowShowingOfMap { get; }
		bool AllowSavingOfPassword { get; }
		bool AskIfDeviateFromRoute { get; }
		bool IsLocationServiceRequired { get; }
		bool GroupedHandlingSupported { get; }

		bool UseConfigurationService { get; }
	}
}
