// Stand-in for the Android parts of Plugin.CurrentActivity, Xamarin.Essentials (Platform, and the file
// picker's answer) and Plugin.Permissions (PermissionsImplementation): the current activity is the one
// the app set, or else the top activity of the stand-in's task; a file pick gets the file the system's
// picker is given (the host runner's pick command); permission results need no forwarding on this host,
// where every permission is granted.
using System;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        private sealed class CurrentActivityImplementation : ICurrentActivity
        {
            private WeakReference<Activity> _activity;

            /// <summary>
            /// The activity last set, while it is alive; else the activity on top of the task.
            /// </summary>
            public Activity Activity
            {
                get => _activity != null && _activity.TryGetTarget(out var activity) && !activity.IsDestroyed
                    ? activity
                    : ActivityThread.CurrentActivity;
                set => _activity = value == null ? null : new WeakReference<Activity>(value);
            }
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        [ModuleInitializer]
        internal static void RegisterFilePicker() =>
            FilePicker.Chooser = options => ActivityThread.TakePickedFile() is { } path ? new[] { path } : null;
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }
    }
}
