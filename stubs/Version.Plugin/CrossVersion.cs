// Stand-in for the Version plugin: the app's version is the entry assembly's version.
using System.Reflection;
using Version.Plugin.Abstractions;

namespace Version.Plugin
{
    public static class CrossVersion
    {
        public static IVersion Current { get; } = new VersionImplementation();
    }

    public class VersionImplementation : IVersion
    {
        public string Version
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly();
                return assembly?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                       ?? assembly?.GetName().Version?.ToString()
                       ?? string.Empty;
            }
        }
    }
}

namespace Version.Plugin.Abstractions
{
    public interface IVersion
    {
        string Version { get; }
    }
}
