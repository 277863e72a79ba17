/*
 * Starts the Android app process by setting up dialogs, SQLite, App Center analytics and crash
 * reporting, vector drawables and the barcode scanner. It also listens to the lifecycle of every
 * activity in the app. Those callbacks keep the current-activity plugin pointed at the activity
 * most recently created, started or resumed. They also increment four static counters, which the
 * two static checks compare to tell whether any activity is visible or in the foreground.
 */
using System;

using AndroidX.AppCompat.App;
using Evrinor.Plugins.Location.Fused;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using SQLitePCL;

namespace Evrinor.Ui.Droid.Cloud
{
    using Android.App;
    using Android.OS;
    using MvvmCross;
    using MvvmCross.Platforms.Android;
    using MvvmCross.Platforms.Android.Core;
    using MvvmCross.ViewModels;
    using Plugin.CurrentActivity;
    using Acr.UserDialogs;
    using ZXing.Mobile;
    using Java.IO;
    using Android.Content;
    using Java.Lang;

    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// These counters only ever increase and are compared in pairs, so the difference in each
        /// pair is the number of activities currently in that state.
        /// </summary>
        private static int _resumed;
        private static int _paused;
        private static int _started;
        private static int _stopped;

        public Activity TopActivity
        {
            get { return Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity; }
        }

        public Interfaces.INotificationHelper NotificationHelper 
        {
            get { return Mvx.Resolve<Interfaces.INotificationHelper>(); }
        }

        public MainApplication(IntPtr handle, Android.Runtime.JniHandleOwnership transer)
            : base(handle, transer)
        {
            
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Registered before any activity exists, so the first activity's events are counted.
            RegisterActivityLifecycleCallbacks(this);
            UserDialogs.Init(this);
            Batteries_V2.Init();
            // Freezes the provider set by the previous line, so later initialisation calls cannot
            // replace it.
            raw.FreezeProvider(true);

            AppCenter.Start("YOUR_APPCENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));

            AppCompatDelegate.CompatVectorFromResourcesEnabled = true;

            MobileBarcodeScanner.Initialize(this);

            // fix https://issuetracker.google.com/issues/154855417
            ISharedPreferences sharedPreferences = GetSharedPreferences("google_bug_154855417", FileCreationMode.Private);
            // Runs once per install: the flag is written after the delete, so later launches skip
            // this block. The flag is set even when the file was already absent.
            if (!sharedPreferences.Contains("fixed"))
            {
                File file = new File(FilesDir, "ZoomTables.data");
                file.Delete();
                sharedPreferences.Edit().PutBoolean("fixed", true).Apply();
            }
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
            
        }

        public void OnActivityPaused(Activity activity)
        {
           _paused++;
        }

        public void OnActivityResumed(Activity activity)
        {
           _resumed++;
                      
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
            
        }

        public void OnActivityStarted(Activity activity)
        {
            _started++;
                        
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {
            _stopped++;
            
        }

        public static bool IsApplicationVisible()
        {
            // Example: two starts and one stop give 2 > 1, so the app counts as visible.
            return _started > _stopped;
        }

        public static bool IsApplicationInForeground()
        {
            // Example: resume A, pause A, resume B gives 2 > 1, so the app is in the foreground.
            return _resumed > _paused;
        }
    }
}
