/*
 * Builds a DataWedge SET_CONFIG broadcast that creates a named, enabled profile for three app
 * packages and turns on intent output with the scanner action. It sends the broadcast through the
 * activity returned by the caller's function. The nested bundles follow the DataWedge layout: the
 * profile holds the app list and a plugin config, and the plugin config holds the intent parameter
 * list. Scans reach DataWedgeReceiver only when the device profile broadcasts that action, which
 * this configuration sets up.
 */
using Android.App;
using Android.Content;
using Android.OS;
using EvriNor.Mobile.Scan.Services.Interfaces;
using System;

namespace EvriNor.Mobile.Scan.Platforms.Android.Physical
{
    public class DataWedgeProfileService : IDataWedgeProfileService
    {
        private const string ProfileName = "EvriNor Profile";
        private const string ScanAppPackageName = "com.evrinor.sortandload";
        private const string OcrAppPackageName = "com.evrinor.recognizer";
        private const string CourierAppPackageName = "com.evrinor.courier";

        /// <summary>
        /// Invoked at send time, so the activity is resolved on each call rather than captured at
        /// construction.
        /// </summary>
        private Func<Activity> _getActivity;

        public DataWedgeProfileService(Func<Activity> getActivity)
        {
            _getActivity = getActivity;
        }

        public void CreateProfile()
        {
            Intent i = new Intent();
            i.SetAction("com.symbol.datawedge.api.ACTION");

            Bundle profile = new Bundle();
            profile.PutString("PROFILE_NAME", ProfileName);
            profile.PutString("PROFILE_ENABLED", "true");
            // CREATE_IF_NOT_EXIST creates the profile only when it is missing, so repeated calls
            // do not fail on an existing profile.
            profile.PutString("CONFIG_MODE", "CREATE_IF_NOT_EXIST");

            Bundle app1 = new Bundle();
            app1.PutString("PACKAGE_NAME", ScanAppPackageName);
            // The "*" wildcard associates every activity of the package with the profile.
            app1.PutStringArray("ACTIVITY_LIST", new string[] { "*" });

            Bundle app2 = new Bundle();
            app2.PutString("PACKAGE_NAME", OcrAppPackageName);
            app2.PutStringArray("ACTIVITY_LIST", new string[] { "*" });

            Bundle app3 = new Bundle();
            app3.PutString("PACKAGE_NAME", CourierAppPackageName);
            app3.PutStringArray("ACTIVITY_LIST", new string[] { "*" });

            profile.PutParcelableArray("APP_LIST", new[] { app1, app2, app3 });

            Bundle intentPlugin = new Bundle();
            intentPlugin.PutString("PLUGIN_NAME", "INTENT");
            // With RESET_CONFIG false, only the listed parameters change and the plugin's other
            // settings are kept.
            intentPlugin.PutString("RESET_CONFIG", "false");

            Bundle intentConfig = new Bundle();
            intentConfig.PutString("intent_output_enabled", "true");
            // Must equal the action the receiver filter registers for in DataWedgeScanService,
            // which is why both use the shared constant.
            intentConfig.PutString("intent_action", Constants.DataWedgeIntentAction);
            intentConfig.PutInt("intent_delivery", 2);

            intentPlugin.PutBundle("PARAM_LIST", intentConfig);
            profile.PutBundle("PLUGIN_CONFIG", intentPlugin);
            i.PutExtra("com.symbol.datawedge.api.SET_CONFIG", profile);
            // Throws if the supplied function returns null, since SendBroadcast is called on its
            // result directly.
            _getActivity().SendBroadcast(i);
        }
    }
}
