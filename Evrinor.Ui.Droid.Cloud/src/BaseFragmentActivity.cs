/*
 * Generic base for MvvmCross activities whose view model derives from BaseViewModel. OnCreate
 * starts App Center analytics and crash reporting, makes sure the MvvmCross setup has run, creates
 * the activity and sets up user dialogs. Resume and pause tell the view model it became visible or
 * hidden. Permission results are passed on to the permissions plugin.
 */
using System;

using Android.Content.PM;

using Acr.UserDialogs;
using MvvmCross.DroidX;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Views;

using Android.App;
using Android.Views;

using Evrinor.Core.ViewModels;
using Evrinor.Core.Interfaces;
using MvvmCross.DroidX.Material;
using MvvmCross;
using QualaDor.Plugins.Logger;
using Android.OS;
using Android.Graphics.Drawables;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Android.Content.Res;
using Android.Preferences;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Core;
using MvvmCross.Converters;
using System.Linq.Expressions;
using MvvmCross.Plugin.ResourceLoader;

namespace Evrinor.Ui.Droid.Cloud
{
    [Activity(Label = "BaseFragmentActivity", Exported = false)]
    public class BaseFragmentActivity<TViewModel> : MvxActivity<TViewModel> where TViewModel : BaseViewModel
    {
        private ILogService _logService;
        /// <summary>
        /// Resolved from the MvvmCross container on first use and then cached, so the container
        /// must be initialized before the first access.
        /// </summary>
        protected ILogService LogService => _logService = _logService ?? Mvx.Resolve<ILogService>();

        private IReporterNavigationService _navigationService;
        /// <summary>
        /// Same lazy pattern as LogService: resolved from the container once and reused afterwards.
        /// </summary>
        protected IReporterNavigationService NavigationService
        {
            get
            {
                if (_navigationService == null)
                {
                    _navigationService = Mvx.Resolve<IReporterNavigationService>();
                }

                return _navigationService;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            AppCenter.Start("<appcenter-app-secret>", typeof(Analytics), typeof(Crashes));

            // Runs before base.OnCreate so the MvvmCross setup is ready when the base class
            // attaches the view model.
            MvvmCross.Platforms.Android.Core.MvxAndroidSetupSingleton.EnsureSingletonAvailable(this.ApplicationContext).EnsureInitialized();

            base.OnCreate(bundle);

            // Initialized only once, by the first activity created.
            if (Acr.UserDialogs.UserDialogs.Instance == null)
                Acr.UserDialogs.UserDialogs.Init(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs after the base resume, while OnPause reports before the base pause, so the view
            // model counts as visible only between the two.
            ViewModel?.OnMadeVisible();
        }

        protected override void OnPause()
        {
            ViewModel?.OnMadeInvisible();
            base.OnPause();
        }

        /// <summary>
        /// Looks up a view and runs the action on it. FindViewById returns null for a missing id,
        /// and any exception from the lookup or the action is logged and swallowed.
        /// </summary>
        protected void FindSafeViewById<T>(int id, Action<T> actionToPerform) where T : View
        {
            try
            {
                var view = this.FindViewById<T>(id);
                actionToPerform(view);
            }
            catch (Exception e)
            {
                this.LogService.Error("Error while setting value on UI object. Exception: {0}", e);
            }
        }


        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Forwarded to the permissions plugin after the base handling, so the plugin's pending
            // requests receive their results.
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
