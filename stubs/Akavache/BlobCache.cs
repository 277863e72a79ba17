// Stand-in for Akavache's BlobCache and Registrations: the application's caches, kept on disk in
// a folder named after the application so that they survive a restart.
using System;
using System.IO;
using System.Reflection;
using Akavache.Sqlite3;

namespace Akavache
{
    public static class BlobCache
    {
        private static readonly object Gate = new object();
        private static string _applicationName;
        private static IBlobCache _localMachine;
        private static IBlobCache _secure;

        /// <summary>
        /// Names the folder the caches live in; set it before the first cache is used.
        /// </summary>
        public static string ApplicationName
        {
            get => _applicationName ?? Assembly.GetEntryAssembly()?.GetName().Name ?? "Akavache";
            set => _applicationName = value;
        }

        public static IBlobCache LocalMachine
        {
            get { lock (Gate) { return _localMachine ??= new SQLitePersistentBlobCache(CacheFolder("LocalMachine")); } }
            set { lock (Gate) { _localMachine = value; } }
        }

        /// <summary>
        /// Kept apart from LocalMachine, in its own folder; this stand-in does not encrypt it.
        /// </summary>
        public static IBlobCache Secure
        {
            get { lock (Gate) { return _secure ??= new SQLitePersistentBlobCache(CacheFolder("Secure")); } }
            set { lock (Gate) { _secure = value; } }
        }

        private static string CacheFolder(string name)
        {
            var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.DoNotVerify);
            if (string.IsNullOrEmpty(root))
            {
                root = Path.GetTempPath();
            }

            return Path.Combine(root, ApplicationName, "BlobCache", name);
        }
    }

    public static class Registrations
    {
        public static void Start(string applicationName)
        {
            BlobCache.ApplicationName = applicationName;
        }
    }
}
