/*
 * Configures MvvmCross startup for this Android app. CreateApp registers this setup and sets the
 * Akavache application name before App is built. InitializeApp lets the app install its default
 * service and text, and InitializeLastChance registers question validators and platform services
 * in the container. The class also sets property injection, the view model and view assemblies to
 * scan, and the custom presenter. StartingViewModel and ViewModelAssemblies expose these choices
 * to code that resolves IMvxSetup.
 */
using Evrinor.Core;
using Akavache;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Essentials;
using System;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models.ReporterExtensions;
using QualaDor.Reporter.Lib.Core.Validation;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Localization;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Plugin;
using MvvmCross.ViewModels;
using Evrinor.Core.Interfaces;
using Evrinor.Core.ViewModels;
using Version.Plugin;
using Version.Plugin.Abstractions;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Ui.Droid.Cloud.Services;
using Evrinor.Ui.Droid.Cloud.Services.Location;

namespace Evrinor.Ui.Droid.Cloud
{
    public class Setup : MvxAndroidSetup, IMvxSetup
    {
        protected override IMvxApplication CreateApp()
        {
            //We must register ourselves before initialize the App. the app will use this registered value. 
            Mvx.RegisterSingleton<IMvxSetup>(this);

            // Set before App is constructed, so any cache access during app creation uses this
            // application name for its storage.
            BlobCache.ApplicationName = "EvrinorCloud";

            return new App();
        }

        protected override void InitializeApp(IMvxPluginManager pluginManager, IMvxApplication app)
        {
            // Base initialization runs first, so plugins are loaded before the app sets up its
            // service and text.
            base.InitializeApp(pluginManager, app);

            // Assumes App implements IMvxEvrinorApplication. If it did not, the cast would give
            // null and the next call would throw.
            var evrinorApplication = app as IMvxEvrinorApplication;
            evrinorApplication.SetDefaultEvrinorServiceImp();
            evrinorApplication.InitializeText();
        }

        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();
            // Maps each question type to its validator. Several types share one validator:
            // EnhancedStringQuestion uses the string validator, and the timed, alcohol and plain
            // multiple choice questions all use MultipleChoiceValidator.
            QualaDor.Reporter.Lib.Core.Validation.Validator.RegisterValidatorFor<DateTimeQuestion, DateTimeQuestionValidator>();
            QualaDor.Reporter.Lib.Core.Validation.Validator.RegisterValidatorFor<DateQuestion, DateQuestionValidator>();
            QualaDor.Reporter.Lib.Core.Validation.Validator.RegisterValidatorFor<TimeQuestion, TimeQuestionValidator>();
            QualaDor.Reporter.Lib.Core.Validation.Validator.RegisterValidatorFor<StringQuestion, StringQuestionValidator>();
            QualaDor.Reporter.Lib.Core.Validation.Validator.RegisterValidatorFor<EnhancedStringQuestion, StringQuestionValidator>();
            QualaDor.Reporter.Lib.Core.Validation.Validator.RegisterValidatorFor<IntegerQuestion, IntegerQuestionValidator>();
            QualaDor.Reporter.Lib.Core.Validation.Validator.RegisterValidatorFor<MultipleChoiceQuestion, MultipleChoiceValidator>();
            QualaDor.Reporter.Lib.Core.Validation.Validator.RegisterValidatorFor<TimedMultipleChoiceQuestion, MultipleChoiceValidator>();
            QualaDor.Reporter.Lib.Core.Validation.Validator.RegisterValidatorFor<AlcoholQuestion, MultipleChoiceValidator>();
            // Registers the existing CrossVersion.Current instance. The lazy registrations below
            // build each implementation on first resolve and then reuse that one instance.
            Mvx.RegisterSingleton<IVersion>(CrossVersion.Current);
            Mvx.LazyConstructAndRegisterSingleton<Interfaces.INotificationHelper, NotificationHelper>();
            Mvx.LazyConstructAndRegisterSingleton<Core.Interfaces.IEvrinorNotificationBuilder, EvrinorNotificationBuilder>();
            Mvx.LazyConstructAndRegisterSingleton<ILocationSettingsDetector, DroidLocationSettingsDetector>();
            Mvx.LazyConstructAndRegisterSingleton<IUriNavigator, UriNavigator>();
            Mvx.LazyConstructAndRegisterSingleton<ILastLocationProvider, LastLocationProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IRouteMaintenanceServiceManager, RouteMaintenanceServiceManager>();
            // A factory registration, so each resolve creates a new SettingsService instead of
            // sharing one as the singletons above do.
            Mvx.RegisterType<ISettingsService>(() => new SettingsService());
        }

        protected override IMvxIocOptions CreateIocOptions()
        {
            // With MvxInject, the container fills only properties marked with the MvxInject
            // attribute.
            return new MvvmCross.IoC.MvxIocOptions
            {
                PropertyInjectorOptions = MvvmCross.IoC.MvxPropertyInjectorOptions.MvxInject
            };
        }

        /// <summary>
        /// Adds the assembly containing LoginViewModel to the base list, so view models in it are
        /// found.
        /// </summary>
        public override IEnumerable<Assembly> GetViewModelAssemblies()
        {
            var assemblies = new List<Assembly>();
            assemblies.AddRange(base.GetViewModelAssemblies());
            assemblies.Add(typeof(LoginViewModel).Assembly);

            return assemblies.ToArray();
        }

        /// <summary>
        /// Recomputes the list on every access by calling GetViewModelAssemblies.
        /// </summary>
        public IEnumerable<Assembly> ViewModelAssemblies => GetViewModelAssemblies();

        protected override MvvmCross.Platforms.Android.Presenters.IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // The presenter is also registered as a singleton, so code resolving
            // IMvxAndroidViewPresenter gets this same instance.
            var presenter = new MvxEvrinorAndroidViewPresenter(AndroidViewAssemblies);
            Mvx.RegisterSingleton<MvvmCross.Platforms.Android.Presenters.IMvxAndroidViewPresenter>(presenter);
            return presenter;
        }

        /// <summary>
        /// Exposes LoginViewModel as the first view model through the IMvxSetup registration made
        /// in CreateApp.
        /// </summary>
        public Type StartingViewModel => typeof(LoginViewModel);

        protected override IEnumerable<Assembly> AndroidViewAssemblies
        {
            get
            {
                // Builds a new list on each get, adding the Material, AndroidX and RecyclerView
                // assemblies to the base set searched when view types are resolved.
                var list = new List<Assembly>(base.AndroidViewAssemblies);
                list.Add(typeof(Google.Android.Material.Navigation.NavigationView).Assembly);
                list.Add(typeof(Google.Android.Material.FloatingActionButton.FloatingActionButton).Assembly);
                list.Add(typeof(AndroidX.AppCompat.Widget.Toolbar).Assembly);
                list.Add(typeof(AndroidX.DrawerLayout.Widget.DrawerLayout).Assembly);
                list.Add(typeof(AndroidX.ViewPager.Widget.ViewPager).Assembly);
                list.Add(typeof(MvvmCross.DroidX.RecyclerView.MvxRecyclerView).Assembly);
                return list;
            }
        }
    }
}
