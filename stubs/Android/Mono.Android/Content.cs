// Stand-in for Android.Content: Context (the app's files, preferences, resources, activities, services
// and broadcasts, all handled by the stand-in's ActivityThread), Intent, BroadcastReceiver and
// SharedPreferences kept in an XML file under the app's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string LocationService = "location";

        private Resources.Theme _theme;

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Context ApplicationContext => ActivityThread.Application;

        public virtual Resources Resources => Resources.App;

        public virtual Resources.Theme Theme => _theme ??= new Resources.Theme(Resources);

        public virtual string PackageName => ActivityThread.PackageName;

        public virtual PackageManager PackageManager => PackageManager.Instance;

        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();

        public virtual Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();

        public virtual Java.IO.File FilesDir => ActivityThread.DataFolder("files");

        public virtual string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// The mode is never checked, whereas Android from API 24 throws SecurityException for the
        /// world-readable and world-writable modes.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public virtual object GetSystemService(string name) => ActivityThread.GetSystemService(this, name);

        public virtual void StartActivity(Intent intent) => ActivityThread.StartActivity(this, intent);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual ComponentName StartService(Intent service) => ActivityThread.StartService(service);

        public virtual ComponentName StartForegroundService(Intent service) => ActivityThread.StartService(service);

        public virtual bool StopService(Intent service) => ActivityThread.StopService(service);

        public virtual void SendBroadcast(Intent intent) => ActivityThread.SendBroadcast(this, intent);

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => ActivityThread.RegisterReceiver(receiver, filter);

        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => ActivityThread.UnregisterReceiver(receiver);

        /// <summary>
        /// A desktop process holds every permission.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;

        public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs) => new TypedArray(Resources, set, attrs);
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        protected ContextWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// The context is not used, so no package is recorded as Android records the context's
        /// package; ClassName is the .NET type's full name.
        /// </summary>
        public ComponentName(Context context, Type type)
        {
            Type = type;
        }

        public Type Type { get; }

        public string ClassName => Type.FullName;
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        MultipleTask = 0x08000000,
        ClearTop = 0x04000000,
        ResetTaskIfNeeded = 0x00200000,
        ClearTask = 0x00008000
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionMain = "android.intent.action.MAIN";

        private Bundle _extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public ComponentName Component { get; set; }

        public ActivityFlags Flags { get; set; }

        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        /// <summary>
        /// The package is ignored, so the intent is not limited to that package as it is on
        /// Android.
        /// </summary>
        public Intent SetPackage(string packageName) => this;

        public Intent PutExtra(string name, string value)
        {
            (_extras ??= new Bundle()).PutString(name, value);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            (_extras ??= new Bundle()).PutBoolean(name, value);
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            (_extras ??= new Bundle()).PutInt(name, value);
            return this;
        }

        public Intent PutExtra(string name, Bundle value)
        {
            (_extras ??= new Bundle()).PutBundle(name, value);
            return this;
        }

        public Intent PutExtras(Bundle extras)
        {
            (_extras ??= new Bundle()).PutAll(extras);
            return this;
        }

        public string GetStringExtra(string name) => _extras?.GetString(name);

        public bool GetBooleanExtra(string name, bool defaultValue) => _extras != null && _extras.ContainsKey(name) ? _extras.GetBoolean(name) : defaultValue;

        /// <summary>
        /// The app's own component; an intent for another app (a map, the dialler) resolves to a
        /// stand-in activity of that app, which starting prints.
        /// </summary>
        public ComponentName ResolveActivity(PackageManager packageManager) => Component ?? new ComponentName(null, typeof(Java.Lang.Object));

        public override string ToString() =>
            $"Intent {{ act={Action} dat={Data} cmp={Component?.ClassName} }}";
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> _actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            AddAction(action);
        }

        public void AddAction(string action) => _actions.Add(action);

        public bool HasAction(string action) => _actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver()
        {
        }

        protected BroadcastReceiver(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
    }

    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        bool Contains(string key);

        string GetString(string key, string defValue);

        bool GetBoolean(string key, bool defValue);

        int GetInt(string key, int defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor Remove(string key);

        ISharedPreferencesEditor Clear();

        bool Commit();

        void Apply();
    }

    /// <summary>
    /// One preferences file, shared by every caller that opens the same name, and written to
    /// shared_prefs/NAME.xml in the app's data folder on Commit or Apply.
    /// </summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> Opened = new Dictionary<string, SharedPreferences>();

        private readonly string _path;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        private SharedPreferences(string path)
        {
            _path = path;
            if (!File.Exists(path))
            {
                return;
            }

            // Only boolean, int and long elements keep their type; any other element, such as a
            // float entry Android writes, is read back as the element's text.
            foreach (var element in XDocument.Load(path).Root!.Elements())
            {
                var key = (string) element.Attribute("name");
                var value = (string) element.Attribute("value");
                _values[key] = element.Name.LocalName switch
                {
                    "boolean" => bool.Parse(value),
                    "int" => int.Parse(value),
                    "long" => long.Parse(value),
                    _ => element.Value
                };
            }
        }

        public static SharedPreferences Open(string name)
        {
            lock (Opened)
            {
                var path = Path.Combine(ActivityThread.DataFolder("shared_prefs").Path, name + ".xml");
                if (!Opened.TryGetValue(path, out var preferences))
                {
                    Opened[path] = preferences = new SharedPreferences(path);
                }

                return preferences;
            }
        }

        public bool Contains(string key)
        {
            lock (_values)
            {
                return _values.ContainsKey(key);
            }
        }

        public string GetString(string key, string defValue) => Get(key, defValue);

        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);

        public int GetInt(string key, int defValue) => Get(key, defValue);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private T Get<T>(string key, T defValue)
        {
            lock (_values)
            {
                if (!_values.TryGetValue(key, out var value))
                {
                    return defValue;
                }

                // A stored value of another type throws InvalidCastException here, where the
                // Android getters throw Java.Lang.ClassCastException.
                return value is T typed ? typed : throw new InvalidCastException($"Preference {key} is not a {typeof(T).Name}");
            }
        }

        private void Write(Dictionary<string, object> changes, HashSet<string> removals, bool clear)
        {
            lock (_values)
            {
                if (clear)
                {
                    _values.Clear();
                }

                foreach (var key in removals)
                {
                    _values.Remove(key);
                }

                foreach (var pair in changes)
                {
                    _values[pair.Key] = pair.Value;
                }

                var root = new XElement("map", _values.Select(pair => pair.Value switch
                {
                    bool b => new XElement("boolean", new XAttribute("name", pair.Key), new XAttribute("value", b ? "true" : "false")),
                    int i => new XElement("int", new XAttribute("name", pair.Key), new XAttribute("value", i)),
                    long l => new XElement("long", new XAttribute("name", pair.Key), new XAttribute("value", l)),
                    _ => new XElement("string", new XAttribute("name", pair.Key), pair.Value)
                }));
                Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
                new XDocument(root).Save(_path);
            }
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences _preferences;
            private readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            private readonly HashSet<string> _removals = new HashSet<string>();
            private bool _clear;

            public Editor(SharedPreferences preferences)
            {
                _preferences = preferences;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                if (value == null)
                {
                    return Remove(key);
                }

                _changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                _changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                _changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                _changes.Remove(key);
                _removals.Add(key);
                return this;
            }

            public ISharedPreferencesEditor Clear()
            {
                _clear = true;
                return this;
            }

            /// <summary>
            /// Writes at once and always returns true; a failing write throws here, where Android's
            /// commit returns false.
            /// </summary>
            public bool Commit()
            {
                _preferences.Write(_changes, _removals, _clear);
                return true;
            }

            /// <summary>
            /// Writes synchronously, unlike Android, whose apply updates the values in memory at
            /// once and writes the file in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }

    /// <summary>
    /// No content providers run on this host: queries find nothing.
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;

        public Android.Graphics.Bitmap LoadThumbnail(Android.Net.Uri uri, Android.Util.Size size, Android.OS.CancellationSignal signal) => null;
    }

    public static class ContentUris
    {
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id) => Android.Net.Uri.Parse(contentUri + "/" + id);
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }

        public int VersionCode { get; set; }

        public long LongVersionCode { get; set; }
    }

    /// <summary>
    /// Knows only the app itself; its version comes from the manifest, or else from the app assembly.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>
        /// The flags are not read, so no flag asks for more fields than these four.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != ActivityThread.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }

            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = ActivityThread.VersionName,
                VersionCode = ActivityThread.VersionCode,
                LongVersionCode = ActivityThread.VersionCode
            };
        }

        /// <summary>
        /// The intent that starts the app's launcher activity.
        /// </summary>
        public Intent GetLaunchIntentForPackage(string packageName) =>
            packageName == ActivityThread.PackageName && ActivityThread.Launcher != null
                ? new Intent(ActivityThread.Application, ActivityThread.Launcher).SetAction(Intent.ActionMain)
                : null;

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
