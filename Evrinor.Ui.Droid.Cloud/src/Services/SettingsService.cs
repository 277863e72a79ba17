using Android.Content;
using Evrinor.Core.Interfaces.EvrinorService;

namespace Evrinor.Ui.Droid.Cloud.Services
{
    /// <summary>
    /// Opens the system's details page of this app, where its permissions are granted.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        private const string ApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        public void NavigateToApplicationSettings()
        {
            var context = Android.App.Application.Context;
            var intent = new Intent(ApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + context.PackageName));
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }
}
