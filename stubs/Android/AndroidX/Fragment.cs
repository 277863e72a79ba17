// Stand-in for AndroidX Activity, Fragment and AppCompat activities: ComponentActivity owns a lifecycle
// and the back-press dispatcher; FragmentActivity moves its fragments along with its own lifecycle; a
// FragmentManager adds, replaces, removes, detaches and attaches fragments, creates their views into
// their containers, and keeps a back stack of transactions. Fragments in layouts (<fragment> and
// FragmentContainerView with android:name) are added as on Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.Lifecycle;

namespace AndroidX.Core.App
{
    public class ComponentActivity : Android.App.Activity
    {
        public ComponentActivity()
        {
        }

        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace AndroidX.Activity
{
    public class ComponentActivity : AndroidX.Core.App.ComponentActivity, ILifecycleOwner
    {
        private readonly LifecycleRegistry _lifecycle;

        public ComponentActivity()
        {
            _lifecycle = new LifecycleRegistry(this);
            OnBackPressedDispatcher = new OnBackPressedDispatcher(BackFallback);
        }

        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _lifecycle = new LifecycleRegistry(this);
            OnBackPressedDispatcher = new OnBackPressedDispatcher(BackFallback);
        }

        public Lifecycle.Lifecycle Lifecycle => _lifecycle;

        public OnBackPressedDispatcher OnBackPressedDispatcher { get; }

        public override void OnBackPressed() => OnBackPressedDispatcher.OnBackPressed();

        /// <summary>
        /// What back does when no callback takes it.
        /// </summary>
        internal virtual void BackFallback() => base.OnBackPressed();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Created);
        }

        protected override void OnStart()
        {
            base.OnStart();
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Started);
        }

        protected override void OnResume()
        {
            base.OnResume();
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Resumed);
        }

        protected override void OnPause()
        {
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Started);
            base.OnPause();
        }

        protected override void OnStop()
        {
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Created);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Destroyed);
            base.OnDestroy();
        }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : ComponentActivity
    {
        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(this, null);
        }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            SupportFragmentManager = new FragmentManager(this, null);
        }

        public FragmentManager SupportFragmentManager { get; }

        internal override void BackFallback()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0)
            {
                SupportFragmentManager.PopBackStackImmediate();
                return;
            }

            base.BackFallback();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SupportFragmentManager.DispatchState(FragmentState.Created);
        }

        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.DispatchState(FragmentState.ViewCreated);
            SupportFragmentManager.DispatchState(FragmentState.Started);
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            SupportFragmentManager.DispatchState(FragmentState.Resumed);
        }

        protected override void OnPause()
        {
            SupportFragmentManager.DispatchState(FragmentState.Started);
            base.OnPause();
        }

        protected override void OnStop()
        {
            SupportFragmentManager.DispatchState(FragmentState.ViewCreated);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            SupportFragmentManager.DispatchState(FragmentState.Initializing);
            base.OnDestroy();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            SupportFragmentManager.DispatchSaveInstanceState(outState);
        }

        public override View OnCreateView(View parent, string name, Context context, IAttributeSet attrs) =>
            SupportFragmentManager.CreateFragmentView(name, context, attrs) ?? base.OnCreateView(parent, name, context, attrs);
    }

    internal enum FragmentState
    {
        Initializing = 0,
        Created = 1,
        ViewCreated = 2,
        Started = 3,
        Resumed = 4
    }

    /// <summary>
    /// The view of a fragment container in a layout.
    /// </summary>
    public class FragmentContainerView : FrameLayout
    {
        public FragmentContainerView(Context context) : base(context)
        {
        }

        public FragmentContainerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Fragment : Java.Lang.Object, ILifecycleOwner
    {
        private readonly LifecycleRegistry _lifecycle;
        private FragmentManager _childFragmentManager;
        private ViewLifecycleOwnerImpl _viewLifecycleOwner;

        public Fragment()
        {
            _lifecycle = new LifecycleRegistry(this);
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _lifecycle = new LifecycleRegistry(this);
        }

        internal FragmentState State { get; set; }

        internal FragmentManager Manager { get; set; }

        internal int ContainerId { get; set; }

        internal ViewGroup ContainerView { get; set; }

        internal bool Detached { get; set; }

        internal bool Removing { get; set; }

        public Lifecycle.Lifecycle Lifecycle => _lifecycle;

        public ILifecycleOwner ViewLifecycleOwner =>
            _viewLifecycleOwner ?? throw new Java.Lang.IllegalStateException("Can't access the Fragment View's LifecycleOwner when getView() is null");

        public Bundle Arguments { get; set; }

        public FragmentActivity Activity => Manager?.HostActivity;

        public Context Context => Activity;

        public Android.Content.Res.Resources Resources => RequireContext().Resources;

        public View View { get; private set; }

        public string Tag { get; internal set; }

        public int Id => ContainerId;

        public Fragment ParentFragment => Manager?.ParentFragment;

        public FragmentManager FragmentManager => Manager;

        public FragmentManager ChildFragmentManager => _childFragmentManager ??= new FragmentManager(null, this);

        public bool IsDetached => Detached;

        public bool IsResumed => State == FragmentState.Resumed;

        public LayoutInflater LayoutInflater => GetLayoutInflater();

        public Java.Lang.Object SharedElementEnterTransition { get; set; }

        public Java.Lang.Object SharedElementReturnTransition { get; set; }

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException($"Fragment {this} not attached to an activity.");

        public Context RequireContext() => Context ?? throw new Java.Lang.IllegalStateException($"Fragment {this} not attached to a context.");

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// The activity's inflater, with layout fragments going to this fragment's child manager.
        /// </summary>
        private LayoutInflater GetLayoutInflater()
        {
            var inflater = LayoutInflater.From(RequireContext()).CloneInContext(RequireContext());
            inflater.Factory2 = new ChildFragmentFactory(ChildFragmentManager);
            return inflater;
        }

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnInflate(Context context, IAttributeSet attrs, Bundle savedInstanceState)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnLowMemory()
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        internal void PerformCreate(Context context)
        {
            OnAttach(context);
            // Saved state is never handed back in this stub: OnCreate, OnCreateView and
            // OnViewCreated always get null, whereas AndroidX passes the bundle saved for a
            // recreated fragment.
            OnCreate(null);
            State = FragmentState.Created;
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Created);
            _childFragmentManager?.DispatchState(FragmentState.Created);
        }

        internal void PerformCreateView()
        {
            _viewLifecycleOwner = new ViewLifecycleOwnerImpl();
            var container = ContainerView ?? (ContainerId != 0 ? Manager.FindContainer(ContainerId) : null);
            View = OnCreateView(GetLayoutInflater(), container, null);
            if (View != null)
            {
                View.SetInternalTag("fragment", this);
                if (container != null && View.ParentView == null)
                {
                    container.AddView(View);
                }

                _viewLifecycleOwner.Registry.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Created);
                OnViewCreated(View, null);
            }
            else
            {
                _viewLifecycleOwner = null;
            }

            OnActivityCreated(null);
            State = FragmentState.ViewCreated;
            _childFragmentManager?.DispatchState(FragmentState.ViewCreated);
        }

        internal void PerformStart()
        {
            OnStart();
            State = FragmentState.Started;
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Started);
            _viewLifecycleOwner?.Registry.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Started);
            _childFragmentManager?.DispatchState(FragmentState.Started);
        }

        internal void PerformResume()
        {
            OnResume();
            State = FragmentState.Resumed;
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Resumed);
            _viewLifecycleOwner?.Registry.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Resumed);
            _childFragmentManager?.DispatchState(FragmentState.Resumed);
        }

        internal void PerformPause()
        {
            _childFragmentManager?.DispatchState(FragmentState.Started);
            _viewLifecycleOwner?.Registry.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Started);
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Started);
            OnPause();
            State = FragmentState.Started;
        }

        internal void PerformStop()
        {
            _childFragmentManager?.DispatchState(FragmentState.ViewCreated);
            _viewLifecycleOwner?.Registry.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Created);
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Created);
            OnStop();
            State = FragmentState.ViewCreated;
        }

        internal void PerformDestroyView()
        {
            _childFragmentManager?.DispatchState(FragmentState.Created);
            _viewLifecycleOwner?.Registry.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Destroyed);
            OnDestroyView();
            if (View?.ParentView is { } parent)
            {
                parent.RemoveView(View);
            }

            View = null;
            _viewLifecycleOwner = null;
            State = FragmentState.Created;
        }

        internal void PerformDestroy()
        {
            _childFragmentManager?.DispatchState(FragmentState.Initializing);
            _lifecycle.SetCurrentState(AndroidX.Lifecycle.Lifecycle.State.Destroyed);
            OnDestroy();
            State = FragmentState.Initializing;
        }

        internal void PerformSaveInstanceState(Bundle outState)
        {
            OnSaveInstanceState(outState);
            _childFragmentManager?.DispatchSaveInstanceState(new Bundle());
        }

        private sealed class ViewLifecycleOwnerImpl : Java.Lang.Object, ILifecycleOwner
        {
            public ViewLifecycleOwnerImpl()
            {
                Registry = new LifecycleRegistry(this);
            }

            public LifecycleRegistry Registry { get; }

            public Lifecycle.Lifecycle Lifecycle => Registry;
        }

        private sealed class ChildFragmentFactory : Java.Lang.Object, LayoutInflater.IFactory2
        {
            private readonly FragmentManager _manager;

            public ChildFragmentFactory(FragmentManager manager)
            {
                _manager = manager;
            }

            public View OnCreateView(View parent, string name, Context context, IAttributeSet attrs) => _manager.CreateFragmentView(name, context, attrs);
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly List<Fragment> _fragments = new List<Fragment>();
        private readonly List<List<Op>> _backStack = new List<List<Op>>();
        private FragmentState _hostState;

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            Activity = activity;
            ParentFragment = parent;
        }

        private FragmentActivity Activity { get; }

        internal Fragment ParentFragment { get; }

        internal FragmentActivity HostActivity => Activity ?? ParentFragment?.Activity;

        /// <summary>
        /// The added fragments, detached ones left out.
        /// </summary>
        public IList<Fragment> Fragments => _fragments.Where(f => !f.Detached).ToList();

        public int BackStackEntryCount => _backStack.Count;

        public Fragment PrimaryNavigationFragment { get; internal set; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id) => _fragments.LastOrDefault(f => f.ContainerId == id);

        public void PopBackStack() => new Handler(Looper.MainLooper).Post(() => PopBackStackImmediate());

        public const int PopBackStackInclusive = 1;

        /// <summary>
        /// With PopBackStackInclusive (and no name) the whole back stack is popped, else the top
        /// entry; true when anything was popped.
        /// </summary>
        public bool PopBackStackImmediate(string name, int flags)
        {
            // The name is ignored in this stub. Without the inclusive flag the top entry is
            // popped, and with it every entry is popped. AndroidX instead pops down to the entry
            // added under that name, and pops that entry too when the flag is inclusive.
            if ((flags & PopBackStackInclusive) == 0)
            {
                return PopBackStackImmediate();
            }

            var popped = false;
            while (PopBackStackImmediate())
            {
                popped = true;
            }

            return popped;
        }

        public bool PopBackStackImmediate()
        {
            if (_backStack.Count == 0)
            {
                return false;
            }

            var ops = _backStack[^1];
            _backStack.RemoveAt(_backStack.Count - 1);
            foreach (var op in ops.AsEnumerable().Reverse())
            {
                Undo(op);
            }

            return true;
        }

        internal ViewGroup FindContainer(int id) =>
            (ParentFragment != null ? ParentFragment.View?.FindViewById(id) : Activity?.FindViewById(id)) as ViewGroup;

        /// <summary>
        /// Moves every fragment towards the host's new state.
        /// </summary>
        internal void DispatchState(FragmentState state)
        {
            _hostState = state;
            foreach (var fragment in _fragments.ToList())
            {
                Move(fragment);
            }
        }

        internal void DispatchSaveInstanceState(Bundle outState)
        {
            foreach (var fragment in _fragments.Where(f => f.State >= FragmentState.Created).ToList())
            {
                // Each fragment saves into a fresh bundle that is then dropped, and outState is
                // left untouched, so nothing survives for a recreation. AndroidX keeps the
                // fragments' state in the activity's bundle.
                fragment.PerformSaveInstanceState(new Bundle());
            }
        }

        /// <summary>
        /// A &lt;fragment&gt; or FragmentContainerView with android:name in a layout: the container view
        /// takes the fragment, which is added at once.
        /// </summary>
        internal View CreateFragmentView(string name, Context context, IAttributeSet attrs)
        {
            if (name != "fragment" && name != "androidx.fragment.app.FragmentContainerView" && name != typeof(FragmentContainerView).FullName)
            {
                return null;
            }

            var container = new FragmentContainerView(context, attrs);
            var className = attrs.GetAttributeValue("http://schemas.android.com/apk/res/android", "name")
                            ?? attrs.GetAttributeValue("http://schemas.android.com/apk/res/android", "class")
                            ?? attrs.GetAttributeValue(null, "class");
            if (className == null)
            {
                return container;
            }

            var type = FindFragmentType(className);
            if (type == null)
            {
                // Not an AndroidX fragment: a platform one, which the activity holds itself.
                return null;
            }

            var fragment = (Fragment) Activator.CreateInstance(type)!;
            fragment.Tag = attrs.GetAttributeValue("http://schemas.android.com/apk/res/android", "tag");
            fragment.OnInflate(context, attrs, null);
            fragment.ContainerView = container;
            // A layout fragment with neither an id nor a tag is still added here, under the
            // container's id even when that is View.NoId. AndroidX throws IllegalArgumentException
            // for such a fragment.
            BeginTransaction().Add(container.Id, fragment, fragment.Tag).CommitNowAllowingStateLoss();
            return container;
        }

        private static Type FindFragmentType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null);
                    }
                })
                .FirstOrDefault(t => typeof(Fragment).IsAssignableFrom(t) && string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));

        internal void Execute(List<Op> ops, bool addToBackStack)
        {
            foreach (var op in ops)
            {
                Do(op);
            }

            if (addToBackStack)
            {
                _backStack.Add(ops);
            }
        }

        private void Do(Op op)
        {
            var fragment = op.Fragment;
            switch (op.Kind)
            {
                case OpKind.Add:
                    Add(fragment, op.ContainerId, op.Tag);
                    break;
                case OpKind.Remove:
                    Remove(fragment);
                    break;
                case OpKind.Detach:
                    fragment.Detached = true;
                    Move(fragment);
                    break;
                case OpKind.Attach:
                    fragment.Detached = false;
                    Move(fragment);
                    break;
                case OpKind.SetPrimaryNavigation:
                    op.Replaced = PrimaryNavigationFragment == null ? new List<Fragment>() : new List<Fragment> { PrimaryNavigationFragment };
                    PrimaryNavigationFragment = fragment;
                    break;
            }
        }

        private void Undo(Op op)
        {
            var fragment = op.Fragment;
            switch (op.Kind)
            {
                case OpKind.Add:
                    Remove(fragment);
                    break;
                case OpKind.Remove:
                    fragment.Removing = false;
                    Add(fragment, fragment.ContainerId, fragment.Tag);
                    break;
                case OpKind.Detach:
                    fragment.Detached = false;
                    Move(fragment);
                    break;
                case OpKind.Attach:
                    fragment.Detached = true;
                    Move(fragment);
                    break;
                case OpKind.SetPrimaryNavigation:
                    PrimaryNavigationFragment = op.Replaced.FirstOrDefault();
                    break;
            }
        }

        private void Add(Fragment fragment, int containerId, string tag)
        {
            if (_fragments.Contains(fragment))
            {
                throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment);
            }

            fragment.Manager = this;
            fragment.ContainerId = containerId;
            fragment.Tag = tag ?? fragment.Tag;
            fragment.Removing = false;
            _fragments.Add(fragment);
            Move(fragment);
        }

        private void Remove(Fragment fragment)
        {
            if (!_fragments.Contains(fragment))
            {
                return;
            }

            fragment.Removing = true;
            Move(fragment);
            _fragments.Remove(fragment);
            if (PrimaryNavigationFragment == fragment)
            {
                PrimaryNavigationFragment = null;
            }
        }

        /// <summary>
        /// Runs the fragment's lifecycle up or down to where it belongs: the host's state, at most
        /// created while detached, gone once removed.
        /// </summary>
        private void Move(Fragment fragment)
        {
            var target = fragment.Removing ? FragmentState.Initializing
                : fragment.Detached && _hostState > FragmentState.Created ? FragmentState.Created
                : _hostState;
            var context = HostActivity;

            if (fragment.State == FragmentState.Initializing && target >= FragmentState.Created && context != null)
            {
                fragment.PerformCreate(context);
            }

            if (fragment.State == FragmentState.Created && target >= FragmentState.ViewCreated)
            {
                fragment.PerformCreateView();
            }

            if (fragment.State == FragmentState.ViewCreated && target >= FragmentState.Started)
            {
                fragment.PerformStart();
            }

            if (fragment.State == FragmentState.Started && target >= FragmentState.Resumed)
            {
                fragment.PerformResume();
            }

            if (fragment.State == FragmentState.Resumed && target < FragmentState.Resumed)
            {
                fragment.PerformPause();
            }

            if (fragment.State == FragmentState.Started && target < FragmentState.Started)
            {
                fragment.PerformStop();
            }

            if (fragment.State == FragmentState.ViewCreated && target < FragmentState.ViewCreated)
            {
                fragment.PerformDestroyView();
            }

            if (fragment.State == FragmentState.Created && target < FragmentState.Created)
            {
                fragment.PerformDestroy();
            }
        }

        internal enum OpKind
        {
            Add,
            Remove,
            Detach,
            Attach,
            SetPrimaryNavigation
        }

        internal sealed class Op
        {
            public OpKind Kind;
            public Fragment Fragment;
            public int ContainerId;
            public string Tag;
            public List<Fragment> Replaced = new List<Fragment>();
        }
    }

    /// <summary>
    /// Operations are run on the main loop by Commit, or at once by CommitNow.
    /// </summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private readonly List<FragmentManager.Op> _ops = new List<FragmentManager.Op>();
        private bool _addToBackStack;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) =>
            Op(FragmentManager.OpKind.Add, fragment, containerViewId, tag);

        public FragmentTransaction Remove(Fragment fragment) => Op(FragmentManager.OpKind.Remove, fragment, fragment.ContainerId, null);

        public FragmentTransaction Detach(Fragment fragment) => Op(FragmentManager.OpKind.Detach, fragment, fragment.ContainerId, null);

        public FragmentTransaction Attach(Fragment fragment) => Op(FragmentManager.OpKind.Attach, fragment, fragment.ContainerId, null);

        public FragmentTransaction SetPrimaryNavigationFragment(Fragment fragment) => Op(FragmentManager.OpKind.SetPrimaryNavigation, fragment, 0, null);

        public FragmentTransaction AddToBackStack(string name)
        {
            // The name is not kept in this stub, so PopBackStackImmediate can never find this
            // entry by name.
            _addToBackStack = true;
            return this;
        }

        public int Commit()
        {
            new Handler(Looper.MainLooper).Post(CommitNow);
            // This stub always returns 0, whereas AndroidX returns the back stack entry's id, or a
            // negative number when AddToBackStack was not called. This stub also never throws,
            // whereas AndroidX throws IllegalStateException when the same transaction is committed
            // twice or Commit comes after the activity saved its state; here the ops simply run
            // again.
            return 0;
        }

        public int CommitAllowingStateLoss() => Commit();

        /// <summary>
        /// This stub adds the ops to the back stack when AddToBackStack was called. AndroidX
        /// instead throws IllegalStateException when CommitNow is used on a transaction that is
        /// added to the back stack.
        /// </summary>
        public void CommitNow() => _manager.Execute(_ops, _addToBackStack);

        public void CommitNowAllowingStateLoss() => CommitNow();

        private FragmentTransaction Op(FragmentManager.OpKind kind, Fragment fragment, int containerId, string tag)
        {
            _ops.Add(new FragmentManager.Op { Kind = kind, Fragment = fragment, ContainerId = containerId, Tag = tag });
            return this;
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity()
        {
        }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ActionBar SupportActionBar { get; private set; }

        /// <summary>
        /// The ActionBar made here only stores the two flags and never acts on the toolbar.
        /// AndroidX wraps the toolbar in an action bar that drives its title and home button.
        /// </summary>
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ActionBar();
    }

    public class ActionBar : Java.Lang.Object
    {
        public bool DisplayHomeAsUpEnabled { get; private set; }

        public bool HomeButtonEnabled { get; private set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;

        public void SetHomeButtonEnabled(bool enabled) => HomeButtonEnabled = enabled;
    }

    public static class AppCompatDelegate
    {
        /// <summary>
        /// In this stub the flag is only stored and changes nothing. In AppCompat it lets vector
        /// drawables be loaded from resources through the compat path.
        /// </summary>
        public static bool CompatVectorFromResourcesEnabled { get; set; }
    }
}
