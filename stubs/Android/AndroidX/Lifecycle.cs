// Stand-in for AndroidX Lifecycle, LiveData, SavedState and Activity (OnBackPressedDispatcher): lifecycle
// states that owners move through, live data delivered to observers whose owner is started, and
// back-press callbacks that run, newest first, while their owner is started.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace AndroidX.Lifecycle
{
    public interface ILifecycleOwner : IJavaObject
    {
        Lifecycle Lifecycle { get; }
    }

    public interface ILifecycleObserver : IJavaObject
    {
    }

    public abstract class Lifecycle : Java.Lang.Object
    {
        public abstract State CurrentState { get; }

        /// <summary>
        /// Raised after each change of state.
        /// </summary>
        internal event Action StateChanged;

        protected void OnStateChanged() => StateChanged?.Invoke();

        public sealed class State : Java.Lang.Object, IComparable<State>
        {
            public static readonly State Destroyed = new State(0, "DESTROYED");
            public static readonly State Initialized = new State(1, "INITIALIZED");
            public static readonly State Created = new State(2, "CREATED");
            public static readonly State Started = new State(3, "STARTED");
            public static readonly State Resumed = new State(4, "RESUMED");

            private readonly int _order;
            private readonly string _name;

            private State(int order, string name)
            {
                _order = order;
                _name = name;
            }

            public bool IsAtLeast(State state) => _order >= state._order;

            public int CompareTo(State other) => _order.CompareTo(other._order);

            public override string ToString() => _name;
        }
    }

    public class LifecycleRegistry : Lifecycle
    {
        private State _state = State.Initialized;

        /// <summary>
        /// The owner is ignored here, while AndroidX keeps a weak reference to it.
        /// </summary>
        public LifecycleRegistry(ILifecycleOwner provider)
        {
        }

        public override State CurrentState => _state;

        /// <summary>
        /// Jumps straight to the new state and raises StateChanged once; the AndroidX registry
        /// steps through each state in between and notifies its observers of every event.
        /// </summary>
        public void SetCurrentState(State state)
        {
            if (_state == state)
            {
                return;
            }

            _state = state;
            OnStateChanged();
        }
    }

    public interface IObserver : IJavaObject
    {
        void OnChanged(Java.Lang.Object value);
    }

    /// <summary>
    /// Holds a value; an observer gets the latest value it has not seen whenever its owner is started.
    /// </summary>
    public class LiveData : Java.Lang.Object
    {
        private readonly List<(ILifecycleOwner Owner, IObserver Observer, int[] Seen)> _observers = new List<(ILifecycleOwner, IObserver, int[])>();
        private Java.Lang.Object _value;
        private int _version;

        public Java.Lang.Object Value => _value;

        /// <summary>
        /// The same observer can be added more than once and then gets each value once per entry;
        /// AndroidX ignores a repeat with the same owner and throws for a different owner.
        /// </summary>
        public void Observe(ILifecycleOwner owner, IObserver observer)
        {
            if (owner.Lifecycle.CurrentState == Lifecycle.State.Destroyed)
            {
                return;
            }

            var entry = (owner, observer, new[] { 0 });
            _observers.Add(entry);
            owner.Lifecycle.StateChanged += OnOwnerChanged;
            Dispatch(entry);

            void OnOwnerChanged()
            {
                if (owner.Lifecycle.CurrentState == Lifecycle.State.Destroyed)
                {
                    owner.Lifecycle.StateChanged -= OnOwnerChanged;
                    _observers.Remove(entry);
                    return;
                }

                Dispatch(entry);
            }
        }

        protected void SetValue(Java.Lang.Object value)
        {
            _value = value;
            _version++;
            foreach (var entry in _observers.ToList())
            {
                Dispatch(entry);
            }
        }

        private void Dispatch((ILifecycleOwner Owner, IObserver Observer, int[] Seen) entry)
        {
            if (_version == 0 || entry.Seen[0] >= _version || !entry.Owner.Lifecycle.CurrentState.IsAtLeast(Lifecycle.State.Started))
            {
                return;
            }

            entry.Seen[0] = _version;
            entry.Observer.OnChanged(_value);
        }
    }

    public class MutableLiveData : LiveData
    {
        /// <summary>
        /// There is no main-thread check here; AndroidX throws when SetValue is called from another
        /// thread.
        /// </summary>
        public new void SetValue(Java.Lang.Object value) => base.SetValue(value);
    }

    /// <summary>
    /// The state of one navigation back stack entry: values by key, each readable as live data.
    /// </summary>
    public class SavedStateHandle : Java.Lang.Object
    {
        private readonly Dictionary<string, MutableLiveData> _values = new Dictionary<string, MutableLiveData>();

        public MutableLiveData GetLiveData(string key)
        {
            if (!_values.TryGetValue(key, out var liveData))
            {
                _values[key] = liveData = new MutableLiveData();
            }

            return liveData;
        }

        public void Set(string key, Java.Lang.Object value) => GetLiveData(key).SetValue(value);

        public Java.Lang.Object Get(string key) => _values.TryGetValue(key, out var liveData) ? liveData.Value : null;

        public bool Contains(string key) => _values.ContainsKey(key);

        /// <summary>
        /// Forgets the value; live data already handed out keeps its last value but gets no more.
        /// </summary>
        public Java.Lang.Object Remove(string key)
        {
            if (!_values.Remove(key, out var liveData))
            {
                return null;
            }

            return liveData.Value;
        }
    }
}

namespace AndroidX.Activity
{
    using AndroidX.Lifecycle;

    public abstract class OnBackPressedCallback : Java.Lang.Object
    {
        internal OnBackPressedDispatcher Dispatcher;

        protected OnBackPressedCallback(bool enabled)
        {
            Enabled = enabled;
        }

        protected OnBackPressedCallback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool Enabled { get; set; }

        public abstract void HandleOnBackPressed();

        public void Remove() => Dispatcher?.RemoveCallback(this);
    }

    /// <summary>
    /// Back goes to the newest enabled callback whose owner is started; with none, to the fallback
    /// (the activity's own back handling).
    /// </summary>
    public class OnBackPressedDispatcher : Java.Lang.Object
    {
        private readonly List<(OnBackPressedCallback Callback, ILifecycleOwner Owner)> _callbacks = new List<(OnBackPressedCallback, ILifecycleOwner)>();
        private readonly Action _fallback;

        public OnBackPressedDispatcher(Action fallback)
        {
            _fallback = fallback;
        }

        public void AddCallback(OnBackPressedCallback onBackPressedCallback) => Add(onBackPressedCallback, null);

        public void AddCallback(ILifecycleOwner owner, OnBackPressedCallback onBackPressedCallback)
        {
            if (owner.Lifecycle.CurrentState == Lifecycle.State.Destroyed)
            {
                return;
            }

            Add(onBackPressedCallback, owner);
            owner.Lifecycle.StateChanged += OnOwnerChanged;

            void OnOwnerChanged()
            {
                if (owner.Lifecycle.CurrentState == Lifecycle.State.Destroyed)
                {
                    owner.Lifecycle.StateChanged -= OnOwnerChanged;
                    RemoveCallback(onBackPressedCallback);
                }
            }
        }

        private void Add(OnBackPressedCallback callback, ILifecycleOwner owner)
        {
            callback.Dispatcher = this;
            _callbacks.Add((callback, owner));
        }

        internal void RemoveCallback(OnBackPressedCallback callback) => _callbacks.RemoveAll(c => c.Callback == callback);

        public void OnBackPressed()
        {
            var callback = Active().FirstOrDefault();
            if (callback != null)
            {
                callback.HandleOnBackPressed();
            }
            else
            {
                _fallback?.Invoke();
            }
        }

        private IEnumerable<OnBackPressedCallback> Active() =>
            _callbacks.AsEnumerable().Reverse()
                .Where(c => c.Callback.Enabled && (c.Owner == null || c.Owner.Lifecycle.CurrentState.IsAtLeast(Lifecycle.State.Started)))
                .Select(c => c.Callback)
                .ToList();
    }
}
