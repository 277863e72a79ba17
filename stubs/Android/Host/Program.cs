// Stand-in for the Android system starting an app: loads the app assembly (a Droid app built as a
// library) with its dependencies from its .deps.json and the other assemblies of its folder (its
// package), runs their module initializers (as Xamarin's runtime does at start-up), then hands over to
// the host runner.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Text.Json;

namespace Android.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: AndroidHost path/to/App.dll");
                return 2;
            }

            var app = Load(Path.GetFullPath(args[0]));
            return new AndroidHost(app).Run(Console.In, Console.Out);
        }

        /// <summary>
        /// Loads the app into the default context, resolving what it needs from its folder and its
        /// .deps.json (NuGet packages from the global packages folder), and initializes every
        /// assembly it references.
        /// </summary>
        public static Assembly Load(string appPath)
        {
            var dependencies = new Dependencies(appPath);
            AssemblyLoadContext.Default.Resolving += (context, name) => dependencies.Managed(name.Name) is { } path ? context.LoadFromAssemblyPath(path) : null;
            AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) =>
                dependencies.Native(name) is { } path ? NativeLibrary.Load(path) : IntPtr.Zero;

            var app = AssemblyLoadContext.Default.LoadFromAssemblyPath(appPath);
            var done = new HashSet<string>();
            Initialize(app, done);

            // Every assembly of the app's package is loaded at start, as Xamarin.Android preloads
            // them, also those that the app's code does not reference (plug-ins found by attribute).
            foreach (var file in Directory.GetFiles(Path.GetDirectoryName(appPath)!, "*.dll"))
            {
                if (dependencies.Managed(Path.GetFileNameWithoutExtension(file)) == file)
                {
                    Initialize(Assembly.Load(Path.GetFileNameWithoutExtension(file)), done);
                }
            }

            return app;
        }

        private static void Initialize(Assembly assembly, HashSet<string> done)
        {
            if (!done.Add(assembly.FullName!))
            {
                return;
            }

            foreach (var reference in assembly.GetReferencedAssemblies())
            {
                try
                {
                    Initialize(Assembly.Load(reference), done);
                }
                catch (FileNotFoundException)
                {
                }
            }

            RuntimeHelpers.RunModuleConstructor(assembly.ManifestModule.ModuleHandle);
        }

        /// <summary>
        /// The files an app's .deps.json names: its own folder's copies first, else the packages'.
        /// </summary>
        private sealed class Dependencies
        {
            private readonly Dictionary<string, string> _managed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, string> _native = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public Dependencies(string appPath)
            {
                var folder = Path.GetDirectoryName(appPath)!;
                var depsFile = Path.ChangeExtension(appPath, ".deps.json");
                if (!File.Exists(depsFile))
                {
                    return;
                }

                var packages = Environment.GetEnvironmentVariable("NUGET_PACKAGES");
                if (string.IsNullOrEmpty(packages))
                {
                    packages = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages");
                }

                var rid = RuntimeInformation.RuntimeIdentifier;
                var ridOs = rid.Split('-')[0];
                using var deps = JsonDocument.Parse(File.ReadAllText(depsFile));
                var libraries = deps.RootElement.GetProperty("libraries");
                foreach (var target in deps.RootElement.GetProperty("targets").EnumerateObject())
                {
                    foreach (var library in target.Value.EnumerateObject())
                    {
                        var packagePath = libraries.TryGetProperty(library.Name, out var info) && info.TryGetProperty("path", out var path)
                            ? Path.Combine(packages, path.GetString()!)
                            : null;

                        string Locate(string asset)
                        {
                            var local = Path.Combine(folder, Path.GetFileName(asset));
                            if (File.Exists(local))
                            {
                                return local;
                            }

                            return packagePath != null && File.Exists(Path.Combine(packagePath, asset)) ? Path.Combine(packagePath, asset) : null;
                        }

                        if (library.Value.TryGetProperty("runtime", out var runtime))
                        {
                            foreach (var asset in runtime.EnumerateObject())
                            {
                                if (Locate(asset.Name) is { } file)
                                {
                                    _managed.TryAdd(Path.GetFileNameWithoutExtension(asset.Name), file);
                                }
                            }
                        }

                        if (library.Value.TryGetProperty("runtimeTargets", out var runtimeTargets))
                        {
                            foreach (var asset in runtimeTargets.EnumerateObject())
                            {
                                var assetRid = asset.Value.GetProperty("rid").GetString();
                                if (asset.Value.GetProperty("assetType").GetString() == "native" && (assetRid == rid || assetRid == ridOs + "-" + RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant())
                                    && Locate(asset.Name) is { } file)
                                {
                                    _native.TryAdd(Path.GetFileName(asset.Name), file);
                                }
                            }
                        }
                    }
                }
            }

            public string Managed(string name) => _managed.TryGetValue(name, out var path) ? path : null;

            public string Native(string name)
            {
                foreach (var candidate in new[] { name, name + ".so", "lib" + name + ".so", name + ".dylib", "lib" + name + ".dylib", name + ".dll" })
                {
                    if (_native.TryGetValue(candidate, out var path))
                    {
                        return path;
                    }
                }

                return null;
            }
        }
    }
}
