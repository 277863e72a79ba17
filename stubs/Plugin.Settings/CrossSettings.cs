// Stand-in for Plugin.Settings: the settings are kept in a JSON file in the user's application
// data folder, under a folder named after the entry assembly, so they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static ISettings _current;

        public static ISettings Current
        {
            get => _current ??= new SettingsImplementation(DefaultPath());
            // Plugin.Settings offers Current with only a getter; this stub also lets it be
            // replaced.
            set => _current = value;
        }

        private static string DefaultPath()
        {
            var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.DoNotVerify);
            var name = Assembly.GetEntryAssembly()?.GetName().Name ?? "Settings";
            return Path.Combine(string.IsNullOrEmpty(root) ? Path.GetTempPath() : root, name, "settings.json");
        }
    }

    public class SettingsImplementation : ISettings
    {
        private readonly string _path;
        private readonly Dictionary<string, string> _values;

        public SettingsImplementation(string path)
        {
            _path = path;
            _values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (_values)
            {
                return _values.TryGetValue(key, out var value) ? value : defaultValue;
            }
        }

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            return bool.TryParse(GetValueOrDefault(key, null), out var value) ? value : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (_values)
            {
                _values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, JsonSerializer.Serialize(_values));
                return true;
            }
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            return AddOrUpdateValue(key, value.ToString());
        }
    }
}

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Plugin.Settings' ISettings also offers Remove, Clear, Contains, more value types and a
    /// fileName argument, none of which exist here.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        bool GetValueOrDefault(string key, bool defaultValue);

        bool AddOrUpdateValue(string key, string value);

        bool AddOrUpdateValue(string key, bool value);
    }
}
