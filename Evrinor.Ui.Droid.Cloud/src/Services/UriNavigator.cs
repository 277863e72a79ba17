using Android.Content;
using Evrinor.Core.Interfaces;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace Evrinor.Ui.Droid.Cloud.Services
{
    /// <summary>
    /// Opens a URI (a store page, a map) in the app that handles it, in a task of its own.
    /// </summary>
    public class UriNavigator : IUriNavigator
    {
        public void StartNavigationIntentForUri(string uriToOpen)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uriToOpen));
            intent.AddFlags(ActivityFlags.NewTask);
            var context = (Context)Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity ?? Android.App.Application.Context;
            context.StartActivity(intent);
        }
    }
}
