// Stand-in for MvvmCross localization: the text provider and language binder (text by namespace,
// type key and name), the JSON localization plug-in (a builder that loads one JSON dictionary
// per resource file, {root}/{file}.json, then overlays {root}/{folder}/{file}.json for the folder
// asked for) and the resource loader it reads through (files under the app's base directory,
// unless a host registers its own IMvxResourceLoader).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using MvvmCross.Exceptions;
using MvvmCross.Localization;
using MvvmCross.Plugin.ResourceLoader;
using Newtonsoft.Json;

namespace MvvmCross.Localization
{
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
        bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name);
    }

    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);
    }

    public class MvxLanguageBinder : IMvxLanguageBinder
    {
        private readonly string _namespaceName;
        private readonly string _typeName;
        private IMvxTextProvider _cachedTextProvider;

        public MvxLanguageBinder(string namespaceName = null, string typeName = null)
        {
            _namespaceName = namespaceName;
            _typeName = typeName;
        }

        /// <summary>Resolved from the IoC on first use and kept.</summary>
        protected virtual IMvxTextProvider TextProvider
        {
            get
            {
                if (_cachedTextProvider != null)
                    return _cachedTextProvider;

                lock (this)
                {
                    Mvx.TryResolve(out _cachedTextProvider);
                    if (_cachedTextProvider == null)
                        throw new MvxException("Missing text provider - register an IMvxTextProvider in the IoC");
                    return _cachedTextProvider;
                }
            }
        }

        public virtual string GetText(string entryKey) => TextProvider.GetText(_namespaceName, _typeName, entryKey);
    }
}

namespace MvvmCross.Plugin.ResourceLoader
{
    public interface IMvxResourceLoader
    {
        bool ResourceExists(string resourcePath);
        string GetTextResource(string resourcePath);
    }

    /// <summary>Reads resources as files below a root folder, by default the app's base directory.</summary>
    public class MvxFileResourceLoader : IMvxResourceLoader
    {
        private readonly string _rootFolder;

        public MvxFileResourceLoader(string rootFolder = null)
        {
            _rootFolder = rootFolder ?? AppContext.BaseDirectory;
        }

        public bool ResourceExists(string resourcePath) => File.Exists(FullPath(resourcePath));

        public string GetTextResource(string resourcePath) => File.ReadAllText(FullPath(resourcePath));

        private string FullPath(string resourcePath)
            => Path.Combine(_rootFolder, resourcePath.Replace('/', Path.DirectorySeparatorChar));
    }
}

namespace MvvmCross.Plugin.JsonLocalization
{
    public interface IMvxTextProviderBuilder
    {
        IMvxTextProvider TextProvider { get; }
        void LoadResources(string whichLocalizationFolder);
    }

    public interface IMvxJsonDictionaryTextProvider : IMvxTextProvider
    {
        /// <summary>Loads the JSON object of name/text pairs at the path; a missing resource loads nothing.</summary>
        void LoadJsonFromResource(string namespaceKey, string typeKey, string resourcePath);
    }

    /// <summary>
    /// Texts from JSON dictionaries read through the resource loader. A later load of the same
    /// name replaces the text. With maskErrors, a missing text reads as its name; without, asking
    /// for it throws.
    /// </summary>
    public class MvxContentJsonDictionaryTextProvider : IMvxJsonDictionaryTextProvider
    {
        private readonly bool _maskErrors;
        private readonly ConcurrentDictionary<string, string> _texts = new ConcurrentDictionary<string, string>();

        public MvxContentJsonDictionaryTextProvider(bool maskErrors = true)
        {
            _maskErrors = maskErrors;
        }

        public void LoadJsonFromResource(string namespaceKey, string typeKey, string resourcePath)
        {
            var loader = Mvx.TryResolve(out IMvxResourceLoader registered) ? registered : new MvxFileResourceLoader();
            if (!loader.ResourceExists(resourcePath))
                return;

            var entries = JsonConvert.DeserializeObject<Dictionary<string, string>>(loader.GetTextResource(resourcePath));
            foreach (var entry in entries ?? new Dictionary<string, string>())
                _texts[Key(namespaceKey, typeKey, entry.Key)] = entry.Value;
        }

        public string GetText(string namespaceKey, string typeKey, string name)
        {
            if (TryGetText(out var text, namespaceKey, typeKey, name))
                return text;
            if (_maskErrors)
                return name;
            throw new KeyNotFoundException($"No text {namespaceKey}.{typeKey}.{name}");
        }

        public bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name)
            => _texts.TryGetValue(Key(namespaceKey, typeKey, name), out textValue);

        private static string Key(string namespaceKey, string typeKey, string name) => $"{namespaceKey}|{typeKey}|{name}";
    }

    /// <summary>
    /// ResourceFiles maps each type key to its file name. The texts of the root folder are loaded
    /// on first use of TextProvider if LoadResources has not run yet.
    /// </summary>
    public abstract class MvxTextProviderBuilder : IMvxTextProviderBuilder
    {
        private readonly string _generalNamespaceKey;
        private readonly string _rootFolderForResources;
        private readonly IMvxJsonDictionaryTextProvider _textProvider;
        private readonly object _loadLock = new object();
        private bool _loaded;

        protected MvxTextProviderBuilder(string generalNamespaceKey, string rootFolderForResources, IMvxJsonDictionaryTextProvider provider = null)
        {
            _generalNamespaceKey = generalNamespaceKey;
            _rootFolderForResources = rootFolderForResources;
            _textProvider = provider ?? new MvxContentJsonDictionaryTextProvider();
        }

        protected abstract IDictionary<string, string> ResourceFiles { get; }

        public IMvxTextProvider TextProvider
        {
            get
            {
                lock (_loadLock)
                {
                    if (!_loaded)
                        LoadResources(string.Empty);
                }
                return _textProvider;
            }
        }

        /// <summary>
        /// Loads every resource file from the root folder, then the same files from the named
        /// folder over them; an empty name loads the root folder alone.
        /// </summary>
        public void LoadResources(string whichLocalizationFolder)
        {
            lock (_loadLock)
            {
                foreach (var file in ResourceFiles)
                {
                    _textProvider.LoadJsonFromResource(_generalNamespaceKey, file.Key, $"{_rootFolderForResources}/{file.Value}.json");
                    if (!string.IsNullOrEmpty(whichLocalizationFolder))
                        _textProvider.LoadJsonFromResource(_generalNamespaceKey, file.Key, $"{_rootFolderForResources}/{whichLocalizationFolder}/{file.Value}.json");
                }
                _loaded = true;
            }
        }
    }
}
