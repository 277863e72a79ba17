// Stand-in for Android's resource system (aapt's tables and the Resource designer ids): maps the ids of
// the app's Resource classes, found by reflection, to names, finds the app's res files (layout,
// navigation, drawable, values) in its Resources folder and reads the default values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Runtime
{
    internal static class ResourceTable
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        internal static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";

        private static readonly object Lock = new object();
        private static readonly Dictionary<(string Kind, string Name), int> Ids = new Dictionary<(string, string), int>();
        private static readonly Dictionary<int, (string Kind, string Name)> Names = new Dictionary<int, (string, string)>();
        private static readonly Dictionary<(string Kind, string Name), XElement> Values = new Dictionary<(string, string), XElement>();
        private static readonly List<string> Folders = new List<string>();
        private static readonly HashSet<Assembly> Scanned = new HashSet<Assembly>();
        private static int _nextGeneratedId = 0x7e000001;

        /// <summary>
        /// The app's own res folder (the first one found), or null.
        /// </summary>
        public static string AppFolder
        {
            get
            {
                lock (Lock)
                {
                    return Folders.FirstOrDefault();
                }
            }
        }

        static ResourceTable()
        {
            AddResourceClass(typeof(Android.Resource), "android:");
        }

        /// <summary>
        /// Takes in the Resource classes of the assembly and of every assembly it references, and
        /// the res folder beside each of them.
        /// </summary>
        public static void Load(Assembly assembly)
        {
            lock (Lock)
            {
                var pending = new Queue<Assembly>(new[] { assembly });
                while (pending.Count > 0)
                {
                    var next = pending.Dequeue();
                    if (!Scanned.Add(next))
                    {
                        continue;
                    }

                    var resourceClasses = SafeTypes(next).Where(t => t.Name == "Resource" && !t.IsNested).ToList();
                    foreach (var resourceClass in resourceClasses)
                    {
                        AddResourceClass(resourceClass, "");
                    }

                    if (resourceClasses.Count > 0 && !string.IsNullOrEmpty(next.Location))
                    {
                        AddFolder(FindResFolder(Path.GetDirectoryName(next.Location), next.GetName().Name));
                    }

                    foreach (var reference in next.GetReferencedAssemblies())
                    {
                        try
                        {
                            pending.Enqueue(Assembly.Load(reference));
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A res folder (holding layout/, values/, ...) to read resources from, after those already
        /// added.
        /// </summary>
        public static void AddFolder(string folder)
        {
            if (folder == null || !Directory.Exists(folder))
            {
                return;
            }

            lock (Lock)
            {
                folder = Path.GetFullPath(folder);
                if (Folders.Contains(folder))
                {
                    return;
                }

                Folders.Add(folder);
                var values = Path.Combine(folder, "values");
                var files = Directory.Exists(values) ? Directory.GetFiles(values, "*.xml") : Array.Empty<string>();
                foreach (var file in files.OrderBy(f => f, StringComparer.Ordinal))
                {
                    foreach (var element in XDocument.Load(file).Root!.Elements())
                    {
                        var name = (string) element.Attribute("name");
                        if (name == null)
                        {
                            continue;
                        }

                        var kind = element.Name.LocalName == "item" ? (string) element.Attribute("type") : element.Name.LocalName;
                        var key = (Normalize(kind), name.Replace('.', '_'));
                        Values.TryAdd(key, element);
                        if (key.Item1 != "style")
                        {
                            IdFor(key.Item1, key.Item2, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The folder called Resources beside the assembly, or in one of its parent folders (the
        /// project folder of an app built in place).
        /// </summary>
        private static string FindResFolder(string start, string assemblyName)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, "Resources");
                if (Directory.Exists(Path.Combine(candidate, "layout")) || Directory.Exists(Path.Combine(candidate, "values")))
                {
                    return candidate;
                }

                if (dir.GetFiles("*.csproj").Length > 0 || dir.GetFiles("*.slnx").Length > 0)
                {
                    break;
                }
            }

            return null;
        }

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static void AddResourceClass(Type resourceClass, string prefix)
        {
            foreach (var kindClass in resourceClass.GetNestedTypes())
            {
                var kind = Normalize(kindClass.Name);
                foreach (var field in kindClass.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int) field.GetValue(null)!;
                    var key = (kind, prefix == "" ? field.Name : prefix + field.Name.ToLowerInvariant());
                    Ids.TryAdd(key, id);
                    Names.TryAdd(id, key);
                }
            }
        }

        /// <summary>
        /// The kind as res folders and references spell it: Dimension -> dimen, Boolean -> bool.
        /// </summary>
        private static string Normalize(string kind) => kind.ToLowerInvariant() switch
        {
            "dimension" => "dimen",
            "boolean" => "bool",
            "animation" => "anim",
            "attribute" => "attr",
            "string-array" => "array",
            "integer-array" => "array",
            "declare-styleable" => "styleable",
            var other => other
        };

        /// <summary>
        /// The id of a named resource; with create, an id a layout declares (@+id/name) that no
        /// Resource class holds gets a generated one.
        /// </summary>
        public static int IdFor(string kind, string name, bool create = false)
        {
            lock (Lock)
            {
                var key = (Normalize(kind), name);
                if (Ids.TryGetValue(key, out var id))
                {
                    return id;
                }

                if (!create)
                {
                    return 0;
                }

                id = _nextGeneratedId++;
                Ids[key] = id;
                Names[id] = key;
                return id;
            }
        }

        /// <summary>
        /// The view id whose name matches, ignoring case; 0 when there is none.
        /// </summary>
        public static int FindViewId(string name)
        {
            lock (Lock)
            {
                var matches = Ids.Where(pair => pair.Key.Kind == "id" && string.Equals(pair.Key.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
                return (matches.FirstOrDefault(pair => pair.Key.Name == name).Value is var exact && exact != 0) ? exact : matches.Select(pair => pair.Value).FirstOrDefault();
            }
        }

        public static (string Kind, string Name)? NameOf(int id)
        {
            lock (Lock)
            {
                return Names.TryGetValue(id, out var key) ? key : null;
            }
        }

        public static string NameOrNumber(int id) => NameOf(id)?.Name ?? "0x" + id.ToString("x", CultureInfo.InvariantCulture);

        /// <summary>
        /// Resolves a reference such as @id/name, @+id/name, @layout/name or @android:id/name to its id.
        /// </summary>
        public static int Reference(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@')
            {
                return 0;
            }

            var body = reference.Substring(1).TrimStart('+');
            var android = body.StartsWith("android:", StringComparison.Ordinal);
            if (android)
            {
                body = body.Substring("android:".Length);
            }

            var slash = body.IndexOf('/');
            if (slash < 0)
            {
                return 0;
            }

            var kind = body.Substring(0, slash);
            var name = (android ? "android:" : "") + body.Substring(slash + 1).Replace('.', '_');
            return IdFor(kind, name, reference.StartsWith("@+", StringComparison.Ordinal) || kind == "id");
        }

        /// <summary>
        /// The file of a resource id, such as res/layout/name.xml, or null.
        /// </summary>
        public static string FileOf(int id, params string[] extensions)
        {
            var key = NameOf(id);
            return key == null ? null : FileOf(key.Value.Kind, key.Value.Name, extensions);
        }

        public static string FileOf(string kind, string name, params string[] extensions)
        {
            lock (Lock)
            {
                foreach (var folder in Folders)
                {
                    foreach (var extension in extensions)
                    {
                        var path = Path.Combine(folder, kind, name + extension);
                        if (File.Exists(path))
                        {
                            return path;
                        }
                    }
                }
            }

            return null;
        }

        public static XElement Value(string kind, string name)
        {
            lock (Lock)
            {
                return Values.TryGetValue((Normalize(kind), name), out var element) ? element : null;
            }
        }

        /// <summary>
        /// The text of a values entry, following @kind/name references; null when there is none.
        /// </summary>
        public static string Text(int id)
        {
            var key = NameOf(id);
            return key == null ? null : Resolve(Value(key.Value.Kind, key.Value.Name)?.Value.Trim());
        }

        public static string Resolve(string value)
        {
            for (var depth = 0; depth < 10 && value != null && value.StartsWith("@", StringComparison.Ordinal) && !value.StartsWith("@+", StringComparison.Ordinal); depth++)
            {
                var key = NameOf(Reference(value));
                if (key == null || Value(key.Value.Kind, key.Value.Name) is not { } element)
                {
                    return value;
                }

                value = element.Value.Trim();
            }

            return value;
        }

        /// <summary>
        /// Pixels of a dimension such as 16dp, 14sp or 3px; the stand-in's screen has density 1.
        /// </summary>
        public static float Dimension(string value)
        {
            value = Resolve(value)?.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : 0;
        }

        /// <summary>
        /// An ARGB colour from #RGB, #ARGB, #RRGGBB or #AARRGGBB, following references.
        /// </summary>
        public static int Color(string value)
        {
            value = Resolve(value)?.Trim();
            if (string.IsNullOrEmpty(value) || value[0] != '#')
            {
                return 0;
            }

            var hex = value.Substring(1);
            if (hex.Length <= 4)
            {
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            }

            var argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return (int) (hex.Length == 6 ? 0xff000000 | argb : argb);
        }
    }
}

namespace Android.Runtime
{
    /// <summary>
    /// The ids of a library's Resource class need no update here: the resource table maps every
    /// Resource class by name.
    /// </summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
        }
    }

    /// <summary>
    /// The platform's own resource ids (android.R).
    /// </summary>
    public static class Resource
    {
        public static class Attribute
        {
            public const int Src = 0x01010119;
        }

        public static class Id
        {
            public const int Content = 0x01020002;
            public const int Home = 0x0102002c;
            public const int Message = 0x0102000b;
            public const int Title = 0x01020016;
            public const int Button1 = 0x01020019;
            public const int Button2 = 0x0102001a;
        }
    }
}
