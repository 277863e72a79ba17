// Stand-in for MvvmCross plug-ins: IMvxPlugin, the [MvxPlugin] attribute and the plug-in manager
// that finds the marked plug-in classes in the given assemblies and loads each one once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross.Plugin
{
    public interface IMvxPlugin
    {
        void Load();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxPluginAttribute : Attribute
    {
    }

    public interface IMvxPluginManager
    {
        void EnsurePluginLoaded(Type pluginType);
        void EnsurePluginLoaded<TPlugin>() where TPlugin : IMvxPlugin;
        void LoadPlugins(IEnumerable<Assembly> assemblies);
    }

    public class MvxPluginManager : IMvxPluginManager
    {
        private readonly HashSet<Type> _loaded = new HashSet<Type>();

        public void EnsurePluginLoaded<TPlugin>() where TPlugin : IMvxPlugin => EnsurePluginLoaded(typeof(TPlugin));

        /// <summary>Builds the plug-in through the IoC and calls its Load, the first time only.</summary>
        public void EnsurePluginLoaded(Type pluginType)
        {
            lock (_loaded)
            {
                if (!_loaded.Add(pluginType))
                    return;
            }
            ((IMvxPlugin)Mvx.IoCProvider.IoCConstruct(pluginType)).Load();
        }

        /// <summary>Loads the [MvxPlugin] classes of the assemblies, in assembly then type-name order.</summary>
        public void LoadPlugins(IEnumerable<Assembly> assemblies)
        {
            var pluginTypes = assemblies
                .SelectMany(a => a.CreatableTypes().OrderBy(t => t.FullName, StringComparer.Ordinal))
                .Where(t => typeof(IMvxPlugin).IsAssignableFrom(t) && t.IsDefined(typeof(MvxPluginAttribute), false));
            foreach (var pluginType in pluginTypes)
                EnsurePluginLoaded(pluginType);
        }
    }
}
