// Stand-in for Android.OS: Bundle (a typed key/value map), Build (a fixed API level), and the one
// main-thread loop: a Looper whose queue runs posted work in due-time order on its own thread, and
// Handlers that post to it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// Values are kept as given; a getter returns the type's default when the key is missing or holds
    /// another type, as Android's Bundle does.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// Each read gives a new, writable Bundle, where Android's Bundle.EMPTY is one shared
        /// instance that can't be written to.
        /// </summary>
        public static Bundle Empty => new Bundle();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            PutAll(other);
        }

        public ICollection<string> KeySet() => _values.Keys;

        public bool ContainsKey(string key) => key != null && _values.ContainsKey(key);

        public void PutAll(Bundle other)
        {
            if (other == null)
            {
                return;
            }

            foreach (var pair in other._values)
            {
                _values[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// A null key throws ArgumentNullException here, in every Put method, while Android's
        /// Bundle accepts null keys.
        /// </summary>
        public void PutString(string key, string value) => _values[key] = value;

        public void PutBoolean(string key, bool value) => _values[key] = value;

        public void PutInt(string key, int value) => _values[key] = value;

        public void PutDouble(string key, double value) => _values[key] = value;

        public void PutByteArray(string key, byte[] value) => _values[key] = value;

        public void PutStringArray(string key, string[] value) => _values[key] = value;

        public void PutStringArrayList(string key, IList<string> value) => _values[key] = value;

        public void PutBundle(string key, Bundle value) => _values[key] = value;

        public void PutParcelableArray(string key, Java.Lang.Object[] value) => _values[key] = value;

        public string GetString(string key) => Get<string>(key, null);

        public string GetString(string key, string defaultValue) => Get(key, defaultValue);

        public bool GetBoolean(string key) => Get(key, false);

        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);

        public int GetInt(string key) => Get(key, 0);

        public double GetDouble(string key) => Get(key, 0d);

        public byte[] GetByteArray(string key) => Get<byte[]>(key, null);

        public string[] GetStringArray(string key) => Get<string[]>(key, null);

        public IList<string> GetStringArrayList(string key) => Get<IList<string>>(key, null);

        public Bundle GetBundle(string key) => Get<Bundle>(key, null);

        private T Get<T>(string key, T defaultValue) =>
            key != null && _values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        public override string ToString() => "Bundle[" + string.Join(", ", _values.Keys) + "]";
    }

    public enum BuildVersionCodes
    {
        O = 26,
        R = 30,
        Tiramisu = 33
    }

    public static class Build
    {
        /// <summary>
        /// Fixed values; on a device Brand and Model come from that device's build properties.
        /// </summary>
        public static string Brand => "generic";

        public static string Model => "Android stand-in";

        public static class VERSION
        {
            /// <summary>
            /// The API level the stand-in reports (Android 13).
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;

            public static string Release => "13";
        }
    }

    public static class SystemClock
    {
        /// <summary>
        /// An interrupt ends the wait with ThreadInterruptedException here, while Android's
        /// SystemClock.sleep ignores interrupts and sleeps out the full time.
        /// </summary>
        public static void Sleep(long ms) => Thread.Sleep(TimeSpan.FromMilliseconds(ms));
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    /// <summary>
    /// A thread's message loop. The main looper is the app's main thread: views, lifecycles and
    /// RxApp.MainThreadScheduler run there.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic] private static Looper _current;

        private readonly object _lock = new object();
        private readonly List<(long Due, long Seq, Action Action)> _queue = new List<(long, long, Action)>();
        private long _sequence;
        private bool _quit;

        private Looper(Thread thread)
        {
            Thread = thread;
        }

        public static Looper MainLooper { get; private set; }

        public Thread Thread { get; }

        public bool IsCurrentThread => Thread == Thread.CurrentThread;

        /// <summary>
        /// When the loop last finished a piece of work (Environment.TickCount64).
        /// </summary>
        public long LastActivity { get; private set; } = Environment.TickCount64;

        public static Looper MyLooper() => _current;

        public static void Prepare()
        {
            if (_current != null)
            {
                throw new Java.Lang.RuntimeException("Only one Looper may be created per thread");
            }

            _current = new Looper(Thread.CurrentThread);
        }

        /// <summary>
        /// Makes the calling thread's looper the app's main looper and gives the thread a
        /// synchronization context that posts to it.
        /// </summary>
        public static void PrepareMainLooper()
        {
            Prepare();
            // A call from a second thread replaces MainLooper here; Android throws
            // IllegalStateException once the main looper has been prepared.
            MainLooper = _current;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(MainLooper));
        }

        /// <summary>
        /// Runs the calling thread's queue until Quit.
        /// </summary>
        public static void Loop()
        {
            var looper = _current ?? throw new Java.Lang.RuntimeException("No Looper; Looper.Prepare() wasn't called on this thread.");
            while (looper.Next() is { } action)
            {
                looper._running = true;
                try
                {
                    action();
                }
                finally
                {
                    looper.LastActivity = Environment.TickCount64;
                    looper._running = false;
                }
            }
        }

        public void Quit()
        {
            lock (_lock)
            {
                _quit = true;
                Monitor.PulseAll(_lock);
            }
        }

        private volatile bool _running;

        /// <summary>
        /// True when nothing runs and nothing is due now.
        /// </summary>
        public bool IsIdle
        {
            get
            {
                lock (_lock)
                {
                    return !_running && (_queue.Count == 0 || _queue[0].Due > Environment.TickCount64);
                }
            }
        }

        internal bool Enqueue(Action action, long delayMillis, object token = null)
        {
            lock (_lock)
            {
                if (_quit)
                {
                    return false;
                }

                var entry = (Environment.TickCount64 + Math.Max(0, delayMillis), _sequence++, action);
                var index = _queue.FindIndex(e => e.Due > entry.Item1);
                _queue.Insert(index < 0 ? _queue.Count : index, entry);
                Monitor.PulseAll(_lock);
                return true;
            }
        }

        private Action Next()
        {
            lock (_lock)
            {
                while (true)
                {
                    if (_quit)
                    {
                        return null;
                    }

                    if (_queue.Count > 0)
                    {
                        var wait = _queue[0].Due - Environment.TickCount64;
                        if (wait <= 0)
                        {
                            var action = _queue[0].Action;
                            _queue.RemoveAt(0);
                            return action;
                        }

                        Monitor.Wait(_lock, TimeSpan.FromMilliseconds(Math.Min(wait, int.MaxValue)));
                    }
                    else
                    {
                        Monitor.Wait(_lock);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Posts work to a looper's queue.
    /// </summary>
    public class Handler : Java.Lang.Object
    {
        public Handler() : this(Looper.MyLooper() ?? throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()"))
        {
        }

        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public Looper Looper { get; }

        public bool Post(Action action) => Looper.Enqueue(action, 0);

        public bool PostDelayed(Action action, long delayMillis) => Looper.Enqueue(action, delayMillis);
    }

    /// <summary>
    /// Lets await continuations on the main thread come back to the main looper.
    /// </summary>
    internal sealed class LooperSynchronizationContext : SynchronizationContext
    {
        private readonly Looper _looper;

        public LooperSynchronizationContext(Looper looper)
        {
            _looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state) => _looper.Enqueue(() => d(state), 0);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (_looper.IsCurrentThread)
            {
                d(state);
                return;
            }

            using var done = new ManualResetEventSlim();
            Exception error = null;
            _looper.Enqueue(() =>
            {
                try
                {
                    d(state);
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    done.Set();
                }
            }, 0);
            done.Wait();
            if (error != null)
            {
                throw error;
            }
        }
    }
}
