// Stand-in for MvvmCross's Android setup: MvxAndroidSetup (the platform-neutral MvxSetup with the
// Android presenter, the top activity, the main-thread dispatcher, the Android colour and the app's
// assets registered), MvxAndroidSetupSingleton (finds the app's setup class and runs it once) and the
// app start that the splash screen triggers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Base;
using MvvmCross.Core;
using MvvmCross.Plugin;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Plugin.ResourceLoader;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.UI;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    /// <summary>The activity on top of the app's task.</summary>
    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public Activity Activity => ActivityThread.CurrentActivity;
    }

    /// <summary>Runs actions on the main looper; on the main thread itself they run at once.</summary>
    public class MvxAndroidMainThreadDispatcher : IMvxMainThreadDispatcher
    {
        public bool RequestMainThreadAction(Action action)
        {
            var looper = Looper.MainLooper;
            if (looper == null || looper.IsCurrentThread)
            {
                action();
                return true;
            }

            return new Handler(looper).Post(action);
        }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    public abstract class MvxAndroidSetup : MvxSetup
    {
        public Context ApplicationContext { get; internal set; }

        /// <summary>The assemblies searched for views: the app's and the stand-in's view libraries.</summary>
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { GetType().Assembly, typeof(MvxAndroidSetup).Assembly };

        protected override IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);

        /// <summary>The platform services go in before the plug-ins and the app's Initialize.</summary>
        protected override void InitializeApp(IMvxPluginManager pluginManager, IMvxApplication app)
        {
            Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxAndroidMainThreadDispatcher());
            Mvx.RegisterSingleton<IMvxNativeColor>(new MvxAndroidColor());
            // The app's assets (its text files) lie beside the app, not beside the host.
            Mvx.RegisterSingleton<IMvxResourceLoader>(new MvxFileResourceLoader(Path.GetDirectoryName(GetType().Assembly.Location)));
            base.InitializeApp(pluginManager, app);
        }

        /// <summary>
        /// Starts the app once: the registered IMvxAppStart navigates to the first view model. A
        /// failure is thrown on the main loop, where it ends the app as on a device.
        /// </summary>
        public async void StartApp()
        {
            var appStart = Mvx.Resolve<IMvxAppStart>();
            if (appStart.IsStarted || _starting)
                return;

            _starting = true;
            await appStart.StartAsync();
        }

        private bool _starting;
    }

    /// <summary>One setup per process: the app's MvxAndroidSetup class, made on first use.</summary>
    public class MvxAndroidSetupSingleton
    {
        private static readonly object Lock = new object();
        private static MvxAndroidSetupSingleton _instance;

        private MvxAndroidSetupSingleton(MvxAndroidSetup setup)
        {
            Setup = setup;
        }

        public MvxAndroidSetup Setup { get; }

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (Lock)
            {
                if (_instance != null)
                    return _instance;

                var setupType = FindSetupType(applicationContext)
                                ?? throw new InvalidOperationException("The app has no class deriving from MvxAndroidSetup");
                var setup = (MvxAndroidSetup)Activator.CreateInstance(setupType, true);
                setup.ApplicationContext = applicationContext;
                return _instance = new MvxAndroidSetupSingleton(setup);
            }
        }

        public void EnsureInitialized() => Setup.EnsureInitialized();

        /// <summary>The concrete setup class in the application's assembly, else in any loaded one.</summary>
        private static Type FindSetupType(Context context)
        {
            var preferred = context?.GetType().Assembly;
            var assemblies = new[] { preferred }.Where(a => a != null)
                .Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a != preferred));
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                var found = types.FirstOrDefault(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
                if (found != null)
                    return found;
            }

            return null;
        }
    }
}

namespace MvvmCross.Plugin.Color.Platforms.Android
{
    /// <summary>The colour converters' Android colour.</summary>
    public class MvxAndroidColor : IMvxNativeColor
    {
        public object ToNative(System.Drawing.Color color) => ToAndroidColor(color);

        public static global::Android.Graphics.Color ToAndroidColor(System.Drawing.Color color)
            => new global::Android.Graphics.Color(color.R, color.G, color.B, color.A);
    }
}
