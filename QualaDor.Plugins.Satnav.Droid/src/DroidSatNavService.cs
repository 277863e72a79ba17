/*
 * Opens an external map or navigation app on Android for a coordinate pair or an address. The
 * Navigate overloads build a geo: URI that any map app may handle. The NavigateWithGoogle
 * overloads chain down to a google.navigation: URI tied to the Google Maps package, with an
 * optional travel mode appended. Every path ends in StartNavigationIntentForUri, which logs and
 * launches nothing when there is no current top activity or no app resolves the intent, and logs
 * any exception thrown while starting it.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Runtime;
using QualaDor.Plugins.Logger;
using MvvmCross;
using Evrinor.Core.Models;
using Uri = Android.Net.Uri;

namespace QualaDor.Plugins.Satnav.Droid
{
	public class DroidSatNavService : ISatNavService
	{
		private const string GoogleNavigationBike = "b";
		private const string GoogleNavigationCar = "d";
		private const string GoogleNavigationWalking = "w";
		private const string GoogleMapsPackageName = "com.google.android.apps.maps";

		private ILogService _logService;
		/// <summary>
		/// Resolved on first use and cached, so later calls reuse the stored instance.
		/// </summary>
		protected ILogService LogService => _logService = _logService ?? Mvx.Resolve<ILogService>();

		public void Navigate(double latitude, double longitude, string description)
		{
			// For example, 52.1, 4.3 and "Home" give geo:0,0?q=52.1,4.3(Home); only the label is
			// URI-encoded, since the coordinates already use points.
			var navigationIntentUri = string.Format("geo:0,0?q={0}({1})", CreateCoordinatesString(latitude, longitude), Uri.Encode(description));
			StartNavigationIntentForUri(navigationIntentUri);
		}

		public void Navigate(string address)
		{
			var navigationIntentUri = string.Format("geo:0,0?q={0}", Uri.Encode(address));
			StartNavigationIntentForUri(navigationIntentUri);
		}

		public void NavigateWithGoogle(double latitude, double longitude, NavigationMode mode)
		{
			NavigateWithGoogle(CreateCoordinatesString(latitude, longitude), mode);
		}

		public void NavigateWithGoogle(string address, NavigationMode mode)
		{
			NavigateWithGoogle(new StringBuilder(address), mode);
		}

		private void NavigateWithGoogle(StringBuilder address, NavigationMode mode)
		{
			// ManualSelection leaves out the mode parameter, while AutomaticallyStartWalking turns
			// "a" into "a&mode=w"; the builder passed in is changed in place.
			NavigateWithGoogle(mode == NavigationMode.ManualSelection
				? address
				: address.AppendFormat("&mode={0}", GetGoogleNavigationMode(mode)));
		}

		private void NavigateWithGoogle(StringBuilder parameters)
		{
			var googleMapsQueryBuilder = new StringBuilder("google.navigation:q=");
			StartNavigationIntentForUri(googleMapsQueryBuilder.Append(parameters).ToString(), GoogleMapsPackageName);
		}

		private static StringBuilder CreateCoordinatesString(double latitude, double longitude)
		{
			// Force point because of us registered coordinates
			// with comma makes not easy parse string on native side
			return new StringBuilder().AppendFormat(
				"{0},{1}",
				latitude.ToString().Replace(',', '.' ),
				longitude.ToString().Replace(',', '.' ));
		}

		private static string GetGoogleNavigationMode(NavigationMode mode)
		{
			// Every mode other than cycling and walking, apart from the manual selection handled by
			// the caller, maps to car navigation.
			return mode == NavigationMode.AutomaticallyStartCycling ? GoogleNavigationBike
				: mode == NavigationMode.AutomaticallyStartWalking ? GoogleNavigationWalking : GoogleNavigationCar;
		}

		private void StartNavigationIntentForUri(string geoString, string packageName = null)
		{
			var navigationUri = Uri.Parse(geoString);
			// Starting an intent here needs a live activity, so without one nothing is launched.
			var activity = Mvx.Resolve<MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity>()?.Activity;

			if (activity == null)
			{
				LogService.Error("Could not start SatNav. Top activity is null.");
				return;
			}

			var mapIntent = new Intent(Intent.ActionView, navigationUri);
			// NewTask and MultipleTask start the map app in a task of its own.
			mapIntent.AddFlags(ActivityFlags.MultipleTask | ActivityFlags.NewTask);

			if (!string.IsNullOrWhiteSpace(packageName))
				mapIntent.SetPackage(packageName);

			// Checking for a handler first keeps StartActivity from being called when no installed
			// app, or not the pinned package, accepts the URI.
			if (mapIntent.ResolveActivity(activity.PackageManager) != null)
			{
				try
				{
					activity.StartActivity(mapIntent);
				}
				catch (Exception e)
				{
					LogService.ErrorFormat("Could not start SatNav. Message {0}", e);
				}
			}
			else
			{
				LogService.Error("Could not start SatNav.");
			}
		}
	}
}
