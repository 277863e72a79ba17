/*
 * Launcher activity shown in portrait with a splash theme. NoHistory drops it from the back stack
 * once the app moves on to the next screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Views;
using QualaDor.Plugins.Logger;
using Evrinor.Core.Models;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud
{
    /// <summary>
    /// All startup behaviour comes from MvxSplashScreenActivity; the OnCreate override only calls
    /// the base.
    /// </summary>
    [Activity(
        MainLauncher = true, 
        Theme = "@style/Theme.Splash",
        NoHistory =true,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }
    }
}
