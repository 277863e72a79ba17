// Stand-in for Android.App: Application, Activity, Service, dialogs and notifications. The stand-in's
// ActivityThread plays the system's part on the main looper: it creates the app's [Application], runs
// activities through their lifecycles as they are started and finished (one task, honouring NoHistory
// and ClearTask), starts services, delivers broadcasts, and keeps the app's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public ForegroundService ForegroundServiceType { get; set; }
    }

    /// <summary>
    /// The system side of the app on this host. Everything here runs on the main looper.
    /// </summary>
    internal static class ActivityThread
    {
        private static readonly List<Activity> Task = new List<Activity>();
        private static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        private static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> Receivers = new List<(BroadcastReceiver, IntentFilter)>();
        private static readonly Dictionary<string, object> SystemServices = new Dictionary<string, object>();

        public static Application Application { get; private set; }

        public static string PackageName { get; private set; } = "app";

        public static string VersionName { get; private set; } = "1.0";

        /// <summary>
        /// The file the user picks the next time the system's file picker opens (the host runner's
        /// pick command); once picked it is gone, and with none the user cancels.
        /// </summary>
        public static string NextPickedFile
        {
            set => _nextPickedFile = value;
        }

        public static string TakePickedFile() => System.Threading.Interlocked.Exchange(ref _nextPickedFile, null);

        private static string _nextPickedFile;

        public static int VersionCode { get; private set; } = 1;

        /// <summary>
        /// The app's MainLauncher activity.
        /// </summary>
        public static Type Launcher { get; private set; }

        /// <summary>
        /// The activities of the task, bottom first, finished ones left out.
        /// </summary>
        public static IReadOnlyList<Activity> Activities => Task.Where(a => !a.IsFinishing).ToList();

        public static Activity CurrentActivity => Task.LastOrDefault(a => !a.IsFinishing);

        /// <summary>
        /// Raised when the last activity is gone.
        /// </summary>
        public static event Action TaskEmptied;

        private static Handler Main => new Handler(Looper.MainLooper);

        /// <summary>
        /// Loads the app's resources, creates its [Application] (or a plain Application) and calls
        /// OnCreate, then starts its MainLauncher activity. Runs on the main looper.
        /// </summary>
        public static void Launch(Assembly app)
        {
            Android.Runtime.ResourceTable.Load(app);
            ReadManifest(app);

            var applicationType = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t))
                                  ?? typeof(Application);
            Application = (Application) Instantiate(applicationType);
            Application.OnCreate();

            Launcher = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                       ?? throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)]");
            StartActivity(Application, new Intent(Application, Launcher).SetAction(Intent.ActionMain));
        }

        /// <summary>
        /// Package and version from AndroidManifest.xml beside the app's res folder (or in
        /// Properties/), else from the app assembly.
        /// </summary>
        private static void ReadManifest(Assembly app)
        {
            PackageName = app.GetName().Name!.ToLowerInvariant();
            VersionName = app.GetName().Version?.ToString(3) ?? VersionName;
            var res = Android.Runtime.ResourceTable.AppFolder;
            var projectFolder = res == null ? null : Path.GetDirectoryName(res);
            var manifest = projectFolder == null
                ? null
                : new[] { Path.Combine(projectFolder, "AndroidManifest.xml"), Path.Combine(projectFolder, "Properties", "AndroidManifest.xml"), Path.Combine(projectFolder, "Resources", "AndroidManifest.xml") }.FirstOrDefault(File.Exists);
            if (manifest == null)
            {
                return;
            }

            var root = XDocument.Load(manifest).Root!;
            PackageName = (string) root.Attribute("package") ?? PackageName;
            VersionName = (string) root.Attribute(Android.Runtime.ResourceTable.AndroidNs + "versionName") ?? VersionName;
            VersionCode = int.TryParse((string) root.Attribute(Android.Runtime.ResourceTable.AndroidNs + "versionCode"), out var code) ? code : VersionCode;
        }

        /// <summary>
        /// Through the (IntPtr, JniHandleOwnership) constructor that Xamarin classes have, or the
        /// parameterless one.
        /// </summary>
        private static object Instantiate(Type type)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var constructor = type.GetConstructor(flags, null, Type.EmptyTypes, null);
            if (constructor != null)
            {
                return constructor.Invoke(null);
            }

            constructor = type.GetConstructor(flags, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null)
                          ?? throw new MissingMethodException($"{type.FullName} has no constructor the system can call");
            return constructor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer });
        }

        public static Java.IO.File DataFolder(string name)
        {
            var root = Environment.GetEnvironmentVariable("ANDROID_DATA");
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "android");
            }

            var folder = Path.Combine(root, PackageName, name);
            Directory.CreateDirectory(folder);
            return new Java.IO.File(folder);
        }

        public static object GetSystemService(Context context, string name)
        {
            lock (SystemServices)
            {
                if (!SystemServices.TryGetValue(name, out var service))
                {
                    // Any name other than these three gives null here, unlike Android, which
                    // returns its own service for each system service name, such as the
                    // connectivity or alarm service.
                    SystemServices[name] = service = name switch
                    {
                        Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                        Context.NotificationService => new NotificationManager(),
                        Context.LocationService => new Android.Locations.LocationManager(),
                        _ => null
                    };
                }

                return service;
            }
        }

        /// <summary>
        /// An intent naming one of the app's activities starts it on the main loop; an intent for
        /// another app (dial, view a map) starts that app's stand-in, which writes it to the console.
        /// </summary>
        public static void StartActivity(Context from, Intent intent)
        {
            var type = intent.Component?.Type;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                // Nothing is thrown here, unlike Android, which throws ActivityNotFoundException
                // when no installed app handles the intent.
                Console.WriteLine($"[android] another app opens {intent}");
                return;
            }

            Main.Post(() => Start(intent, type));
        }

        private static void Start(Intent intent, Type type)
        {
            var previous = CurrentActivity;
            // ClearTask takes effect here on its own, whereas Android honours it only together
            // with NewTask.
            var cleared = intent.Flags.HasFlag(ActivityFlags.ClearTask) ? Task.ToList() : new List<Activity>();

            previous?.PerformPause();
            var activity = (Activity) Instantiate(type);
            activity.Intent = intent;
            Task.Add(activity);
            // The saved state is always null here, unlike Android, which passes the saved bundle
            // when it recreates an activity after a configuration change or process death.
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();

            if (previous != null && !cleared.Contains(previous) && !previous.NoHistory)
            {
                // The state is saved here just before the stop, whereas Android 9 and later call
                // OnSaveInstanceState after OnStop.
                previous.PerformSaveInstanceState(new Bundle());
                previous.PerformStop();
            }
            else if (previous != null && !cleared.Contains(previous))
            {
                previous.IsFinishing = true;
                Destroy(previous);
            }

            foreach (var old in cleared)
            {
                old.IsFinishing = true;
                Destroy(old);
            }
        }

        /// <summary>
        /// Takes the activity off the task; the one below it, if this one was on top, comes back.
        /// </summary>
        public static void Finish(Activity activity)
        {
            Main.Post(() =>
            {
                if (!Task.Contains(activity))
                {
                    return;
                }

                var wasCurrent = activity.State == ActivityState.Resumed;
                Destroy(activity);
                var next = CurrentActivity;
                if (wasCurrent && next != null && next.State != ActivityState.Resumed)
                {
                    next.PerformRestart();
                    next.PerformResume();
                }
            });
        }

        private static void Destroy(Activity activity)
        {
            if (activity.State == ActivityState.Resumed)
            {
                activity.PerformPause();
            }

            if (activity.State == ActivityState.Started || activity.State == ActivityState.Paused)
            {
                activity.PerformStop();
            }

            if (activity.State != ActivityState.Destroyed)
            {
                activity.PerformDestroy();
            }

            Task.Remove(activity);
            if (Task.Count == 0)
            {
                TaskEmptied?.Invoke();
            }
        }

        /// <summary>
        /// The back key: the current dialog is cancelled, else the current activity handles it.
        /// </summary>
        public static void Back()
        {
            var activity = CurrentActivity;
            if (activity?.ShowingDialogs.LastOrDefault() is { } dialog)
            {
                dialog.OnBackPressed();
                return;
            }

            activity?.OnBackPressed();
        }

        public static ComponentName StartService(Intent intent)
        {
            var type = intent.Component?.Type;
            if (type == null || !typeof(Service).IsAssignableFrom(type))
            {
                Console.WriteLine($"[android] no service on this host handles {intent}");
                return null;
            }

            Main.Post(() =>
            {
                if (!Services.TryGetValue(type, out var service))
                {
                    Services[type] = service = (Service) Instantiate(type);
                    service.OnCreate();
                }

                service.OnStartCommand(intent, StartCommandFlags.None, ++service.StartId);
            });
            return intent.Component;
        }

        public static bool StopService(Intent intent)
        {
            var type = intent.Component?.Type;
            if (type == null || !Services.ContainsKey(type))
            {
                return false;
            }

            Main.Post(() => StopService(type));
            return true;
        }

        public static void StopService(Type type)
        {
            if (Services.Remove(type, out var service))
            {
                service.OnDestroy();
            }
        }

        public static Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Receivers)
            {
                Receivers.Add((receiver, filter));
            }

            // Always null here because this stub keeps no sticky broadcasts, whereas Android
            // returns the current sticky intent that matches the filter.
            return null;
        }

        public static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Receivers)
            {
                if (Receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                {
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
                }
            }
        }

        /// <summary>
        /// Delivers the intent on the main loop to each registered receiver whose filter has its action.
        /// </summary>
        public static void SendBroadcast(Context context, Intent intent)
        {
            List<BroadcastReceiver> receivers;
            lock (Receivers)
            {
                // Matching here looks only at the action, unlike Android's IntentFilter, which
                // also checks the intent's categories and data.
                receivers = Receivers.Where(r => r.Filter.HasAction(intent.Action)).Select(r => r.Receiver).ToList();
            }

            foreach (var receiver in receivers)
            {
                Main.Post(() => receiver.OnReceive(context, intent));
            }
        }
    }

    internal enum ActivityState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed
    }

    public class Application : ContextWrapper
    {
        private readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The application context of the running app.
        /// </summary>
        public static Context Context => ActivityThread.Application;

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Add(callback);

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Remove(callback);

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in _callbacks.ToList())
            {
                call(callback);
            }
        }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityStarted(Activity activity);

            void OnActivityResumed(Activity activity);

            void OnActivityPaused(Activity activity);

            void OnActivityStopped(Activity activity);

            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            void OnActivityDestroyed(Activity activity);
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }

        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    /// <summary>
    /// A screen: its window holds the content view; the ActivityThread runs its lifecycle. It is the
    /// factory its layouts are inflated through.
    /// </summary>
    public class Activity : ContextThemeWrapper, LayoutInflater.IFactory2
    {
        private Window _window;
        private readonly List<Dialog> _dialogs = new List<Dialog>();

        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal ActivityState State { get; private set; }

        internal IReadOnlyList<Dialog> ShowingDialogs => _dialogs;

        internal bool NoHistory => GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true || (Intent?.Flags.HasFlag(ActivityFlags.NoHistory) ?? false);

        public Intent Intent { get; set; }

        public Application Application => ActivityThread.Application;

        public Window Window => _window ??= new Window(this);

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public View CurrentFocus => _window?.DecorView.FindFocus();

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed => State == ActivityState.Destroyed;

        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        public string Title { get; set; }

        public FragmentManager FragmentManager { get; } = new FragmentManager();

        public virtual void SetContentView(int layoutResID)
        {
            Window.ContentView.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Window.ContentView, true);
        }

        public virtual void SetContentView(View view)
        {
            Window.ContentView.RemoveAllViews();
            Window.ContentView.AddView(view, new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public virtual void Finish()
        {
            if (IsFinishing)
            {
                return;
            }

            IsFinishing = true;
            ActivityThread.Finish(this);
        }

        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnLowMemory()
        {
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// Every permission is granted on this host; the result comes back through
        /// OnRequestPermissionsResult on the main loop.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = permissions.Select(_ => Permission.Granted).ToArray();
            new Handler(Looper.MainLooper).Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }

        public virtual View OnCreateView(View parent, string name, Context context, Android.Util.IAttributeSet attrs) => FragmentManager.CreateFragmentView(name, context, attrs);

        protected virtual void OnCreate(Bundle savedInstanceState) => Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));

        protected virtual void OnStart() => Application?.Dispatch(c => c.OnActivityStarted(this));

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume() => Application?.Dispatch(c => c.OnActivityResumed(this));

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause() => Application?.Dispatch(c => c.OnActivityPaused(this));

        protected virtual void OnStop() => Application?.Dispatch(c => c.OnActivityStopped(this));

        protected virtual void OnDestroy() => Application?.Dispatch(c => c.OnActivityDestroyed(this));

        protected virtual void OnSaveInstanceState(Bundle outState) => Application?.Dispatch(c => c.OnActivitySaveInstanceState(this, outState));

        /// <summary>
        /// Neither this nor the other Perform methods check that an override called its base
        /// method, whereas Android throws SuperNotCalledException when a lifecycle override skips
        /// the base call.
        /// </summary>
        internal void PerformCreate(Bundle savedInstanceState)
        {
            State = ActivityState.Created;
            OnCreate(savedInstanceState);
        }

        internal void PerformStart()
        {
            State = ActivityState.Started;
            OnStart();
        }

        internal void PerformRestart()
        {
            OnRestart();
            PerformStart();
        }

        /// <summary>
        /// The window goes on screen (its views are attached) the first time the activity resumes.
        /// </summary>
        internal void PerformResume()
        {
            State = ActivityState.Resumed;
            OnResume();
            OnPostResume();
            Window.DecorView.DispatchAttachedToWindow();
        }

        internal void PerformPause()
        {
            State = ActivityState.Paused;
            OnPause();
        }

        internal void PerformStop()
        {
            State = ActivityState.Stopped;
            OnStop();
        }

        internal void PerformSaveInstanceState(Bundle outState) => OnSaveInstanceState(outState);

        internal void PerformDestroy()
        {
            foreach (var dialog in _dialogs.ToList())
            {
                dialog.Dismiss();
            }

            State = ActivityState.Destroyed;
            OnDestroy();
            _window?.DecorView.DispatchDetachedFromWindow();
        }

        internal void AddDialog(Dialog dialog) => _dialogs.Add(dialog);

        internal void RemoveDialog(Dialog dialog) => _dialogs.Remove(dialog);
    }

    /// <summary>
    /// The platform fragment manager: it holds the platform fragments of the activity's layouts
    /// (a map fragment); the apps' other fragments are AndroidX ones.
    /// </summary>
    public partial class FragmentManager : Java.Lang.Object
    {
        public Fragment FindFragmentById(int id) => _layoutFragments.TryGetValue(id, out var fragment) ? fragment : null;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction();
    }

    public class Fragment : Java.Lang.Object
    {
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        public FragmentTransaction SetTransition(FragmentTransit transit) => this;

        /// <summary>
        /// Show and Hide change no view here, unlike Android, where they show or hide the
        /// fragment's view.
        /// </summary>
        public FragmentTransaction Show(Fragment fragment) => this;

        public FragmentTransaction Hide(Fragment fragment) => this;

        /// <summary>
        /// Always 0 here, whereas Android gives a negative number unless the transaction was added
        /// to the back stack.
        /// </summary>
        public int Commit() => 0;
    }

    public enum FragmentTransit
    {
        FragmentOpen = 4097,
        FragmentClose = 8194
    }

    public enum StartCommandResult
    {
        Sticky = 1,
        RedeliverIntent = 3
    }

    [Flags]
    public enum StartCommandFlags
    {
        None = 0
    }

    public abstract class Service : ContextWrapper
    {
        protected Service()
        {
        }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal int StartId { get; set; }

        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }

        public void StartForeground(int id, Notification notification) => Console.WriteLine($"[notification] {notification}");

        public void StopForeground(bool removeNotification)
        {
        }

        public void StopSelf() => new Handler(Looper.MainLooper).Post(() => ActivityThread.StopService(GetType()));
    }

    /// <summary>
    /// A window over the activity; the host runner shows and taps its views like the activity's.
    /// Back cancels it when it is cancelable.
    /// </summary>
    public class Dialog : Java.Lang.Object
    {
        private readonly Activity _activity;

        public Dialog(Context context)
        {
            Context = context;
            _activity = context as Activity ?? ActivityThread.CurrentActivity;
            Window = new Window(context);
        }

        public Context Context { get; }

        public Window Window { get; }

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetContentView(View view)
        {
            Window.ContentView.RemoveAllViews();
            Window.ContentView.AddView(view);
        }

        public virtual void Show()
        {
            // A dialog whose context is not an activity is still shown here, over the current
            // activity, and with no activity it is silently not shown; Android throws
            // WindowManager.BadTokenException for a non-activity context such as the application.
            if (IsShowing || _activity == null)
            {
                return;
            }

            IsShowing = true;
            _activity.AddDialog(this);
            Window.DecorView.DispatchAttachedToWindow();
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }

            IsShowing = false;
            _activity.RemoveDialog(this);
            Window.DecorView.DispatchDetachedFromWindow();
        }

        public event EventHandler CancelEvent;

        public virtual void OnBackPressed()
        {
            if (Cancelable)
            {
                CancelEvent?.Invoke(this, EventArgs.Empty);
                Dismiss();
            }
        }
    }

    /// <summary>
    /// A dialog with a title, a message and up to two buttons (android:id/button1 positive,
    /// android:id/button2 negative); a button runs its handler and closes the dialog.
    /// </summary>
    public class AlertDialog : Dialog
    {
        private readonly LinearLayout _panel;

        protected AlertDialog(Context context) : base(context)
        {
            _panel = new LinearLayout(context);
            SetContentView(_panel);
        }

        internal void Build(string title, string message, IEnumerable<(int Id, string Text, EventHandler<DialogClickEventArgs> Handler)> buttons, bool cancelable)
        {
            SetCancelable(cancelable);
            if (!string.IsNullOrEmpty(title))
            {
                _panel.AddView(new TextView(Context) { Id = Android.Resource.Id.Title, Text = title });
            }

            if (!string.IsNullOrEmpty(message))
            {
                _panel.AddView(new TextView(Context) { Id = Android.Resource.Id.Message, Text = message });
            }

            foreach (var (id, text, handler) in buttons)
            {
                var button = new Button(Context) { Id = id, Text = text };
                var which = id == Android.Resource.Id.Button1 ? -1 : -2;
                button.Click += (sender, args) =>
                {
                    handler?.Invoke(this, new DialogClickEventArgs(which));
                    Dismiss();
                };
                _panel.AddView(button);
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly List<(int, string, EventHandler<DialogClickEventArgs>)> _buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();
            private string _title;
            private string _message;
            private bool _cancelable = true;

            public Builder(Context context)
            {
                Context = context;
            }

            public Context Context { get; }

            public Builder SetTitle(string title)
            {
                _title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _message = message;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _cancelable = cancelable;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(Android.Resource.Id.Button1, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(Android.Resource.Id.Button2, text, handler);

            private Builder Button(int id, string text, EventHandler<DialogClickEventArgs> handler)
            {
                _buttons.RemoveAll(b => b.Item1 == id);
                _buttons.Add((id, text, handler));
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(Context);
                dialog.Build(_title, _message, _buttons.OrderBy(b => b.Item1), _cancelable);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public enum NotificationImportance
    {
        Low = 2,
        High = 4
    }

    public enum NotificationPriority
    {
        Low = -1,
        High = 1
    }

    /// <summary>
    /// Notifications are written to the console.
    /// </summary>
    public class Notification : Java.Lang.Object
    {
        internal Notification(string title, string text)
        {
            Title = title;
            Text = text;
        }

        internal string Title { get; }

        internal string Text { get; }

        public override string ToString() => $"{Title}: {Text}";
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        private readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        public void CreateNotificationChannel(NotificationChannel channel) => _channels[channel.Id] = channel;

        public void Notify(int id, Notification notification) => Console.WriteLine($"[notification] {notification}");

        public void Cancel(int id)
        {
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
        Immutable = 67108864
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        internal Intent Intent { get; }

        /// <summary>
        /// The request code and flags are ignored here, whereas Android uses the request code, with
        /// the intent, to tell pending intents apart, and UpdateCurrent to replace an existing
        /// one's extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);

        public static PendingIntent GetForegroundService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    public class TaskStackBuilder : Java.Lang.Object
    {
        private readonly Context _context;
        private readonly List<Intent> _intents = new List<Intent>();

        private TaskStackBuilder(Context context)
        {
            _context = context;
        }

        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder(context);

        public TaskStackBuilder AddNextIntentWithParentStack(Intent nextIntent)
        {
            // Only the given intent is added here, unlike Android, which first adds the parent
            // activities the manifest declares for it.
            _intents.Add(nextIntent);
            return this;
        }

        public void StartActivities()
        {
            // Each intent is started here one after another, each creating and resuming its own
            // activity, unlike Android, which builds the whole stack in a new task and creates
            // only the top activity until the user goes back.
            foreach (var intent in _intents)
            {
                _context.StartActivity(intent);
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ForegroundService
    {
        TypeDataSync = 1,
        TypeLocation = 8
    }
}
