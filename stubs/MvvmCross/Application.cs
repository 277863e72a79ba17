// Stand-in for MvvmCross's application start: MvxApplication (Initialize, CreatableTypes,
// RegisterCustomAppStart), MvxAppStart, and MvxSetup, the platform-neutral start sequence a
// platform setup (such as an Android one) derives from: container, presenter, navigation,
// plug-ins, the app's Initialize, then InitializeLastChance.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
    }

    public class MvxApplication : IMvxApplication, IMvxViewModelLocatorCollection
    {
        private readonly IMvxViewModelLocator _defaultLocator = new MvxDefaultViewModelLocator();

        public virtual void Initialize()
        {
        }

        /// <summary>The creatable types of the application's own assembly.</summary>
        protected IEnumerable<Type> CreatableTypes() => GetType().Assembly.CreatableTypes();

        /// <summary>The app start is built through the IoC on its first resolve.</summary>
        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
            => Mvx.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();

        public virtual IMvxViewModelLocator FindViewModelLocator(MvxViewModelRequest request) => _defaultLocator;
    }

    public interface IMvxAppStart
    {
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
    }

    public abstract class MvxAppStart : IMvxAppStart
    {
        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        protected IMvxApplication Application { get; }

        protected IMvxNavigationService NavigationService { get; }

        public bool IsStarted { get; private set; }

        public async Task StartAsync(object hint = null)
        {
            await NavigateToFirstViewModel(hint);
            IsStarted = true;
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}

namespace MvvmCross.Core
{
    public abstract class MvxSetup
    {
        private static readonly string[] FrameworkPrefixes = { "System", "Microsoft", "mscorlib", "netstandard", "Newtonsoft" };

        private readonly object _initializeLock = new object();
        private bool _initialized;
        private IMvxApplication _app;

        /// <summary>Runs the start sequence once; later calls return at once.</summary>
        public void EnsureInitialized()
        {
            lock (_initializeLock)
            {
                if (_initialized)
                    return;

                MvxIoCProvider.Initialize(CreateIocOptions());
                var pluginManager = new MvxPluginManager();
                Mvx.RegisterSingleton<IMvxPluginManager>(pluginManager);

                var presenter = CreateViewPresenter();
                if (presenter != null)
                    Mvx.RegisterSingleton(presenter);
                Mvx.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();

                _app = CreateApp();
                Mvx.RegisterSingleton(_app);
                if (_app is IMvxViewModelLocatorCollection locators)
                    Mvx.RegisterSingleton(locators);

                InitializeApp(pluginManager, _app);
                InitializeLastChance();
                _initialized = true;
            }
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual IMvxIocOptions CreateIocOptions() => new MvxIocOptions();

        /// <summary>No presenter by default: navigation then still runs the view models.</summary>
        protected virtual IMvxViewPresenter CreateViewPresenter() => null;

        /// <summary>Loads the plug-ins, then runs the application's Initialize.</summary>
        protected virtual void InitializeApp(IMvxPluginManager pluginManager, IMvxApplication app)
        {
            pluginManager.LoadPlugins(GetPluginAssemblies());
            app.Initialize();
        }

        protected virtual void InitializeLastChance()
        {
        }

        public virtual IEnumerable<Assembly> GetViewModelAssemblies() => new[] { (_app?.GetType() ?? GetType()).Assembly };

        /// <summary>
        /// The setup's assembly, the loaded assemblies that use MvvmCross (an app's plug-ins that
        /// nothing references), and every assembly these reference, directly or through others,
        /// apart from the framework's.
        /// </summary>
        protected virtual IEnumerable<Assembly> GetPluginAssemblies()
        {
            var found = new Dictionary<string, Assembly>();
            var mvvmCross = typeof(IMvxPlugin).Assembly.GetName().Name;
            var pending = new Stack<Assembly>(AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == mvvmCross)));
            pending.Push(GetType().Assembly);
            while (pending.Count > 0)
            {
                var assembly = pending.Pop();
                if (!found.TryAdd(assembly.GetName().Name, assembly))
                    continue;

                foreach (var reference in assembly.GetReferencedAssemblies())
                {
                    if (found.ContainsKey(reference.Name) || FrameworkPrefixes.Any(p => reference.Name.StartsWith(p, StringComparison.Ordinal)))
                        continue;
                    pending.Push(Assembly.Load(reference));
                }
            }
            return found.Values.OrderBy(a => a.GetName().Name, StringComparer.Ordinal).ToList();
        }
    }
}
