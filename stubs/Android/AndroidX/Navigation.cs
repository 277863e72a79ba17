// Stand-in for the AndroidX Navigation component: NavHostFragment reads the app's navigation graph
// (res/navigation/*.xml: fragment, activity and nested graph destinations, actions with popUpTo,
// arguments with default values) and its NavController shows the destinations as child fragments,
// keeping a back stack whose entries carry their argument bundle and a SavedStateHandle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Activity;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.Navigation.Fragment;

namespace AndroidX.Navigation
{
    public class NavOptions : Java.Lang.Object
    {
        internal int PopUpTo { get; set; }

        internal bool PopUpToInclusive { get; set; }

        internal bool LaunchSingleTop { get; set; }
    }

    public abstract class Navigator : Java.Lang.Object
    {
        public interface IExtras : IJavaObject
        {
        }
    }

    public class NavDestination : Java.Lang.Object
    {
        internal readonly Dictionary<int, NavAction> Actions = new Dictionary<int, NavAction>();
        internal readonly Bundle DefaultArguments = new Bundle();

        internal NavDestination(int id, string label)
        {
            Id = id;
            Label = label;
        }

        public int Id { get; }

        public string Label { get; }

        public NavGraph Parent { get; internal set; }

        internal string ClassName { get; set; }

        internal bool IsActivity { get; set; }

        public override string ToString() => $"Destination({ResourceTable.NameOrNumber(Id)}) label={Label} class={ClassName}";
    }

    internal sealed class NavAction
    {
        public int DestinationId;
        public NavOptions Options;
        public readonly Bundle DefaultArguments = new Bundle();
    }

    public class NavGraph : NavDestination
    {
        internal readonly List<NavDestination> Nodes = new List<NavDestination>();

        internal NavGraph(int id, string label) : base(id, label)
        {
        }

        public int StartDestination { get; internal set; }

        public NavDestination FindNode(int id)
        {
            if (Id == id)
            {
                return this;
            }

            foreach (var node in Nodes)
            {
                if (node.Id == id)
                {
                    return node;
                }

                if (node is NavGraph graph && graph.FindNode(id) is { } found)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads res/navigation/NAME.xml.
        /// </summary>
        internal static NavGraph Inflate(int graphResId)
        {
            var file = ResourceTable.FileOf(graphResId, ".xml")
                       ?? throw new Android.Content.Res.Resources.NotFoundException("Navigation resource ID #" + ResourceTable.NameOrNumber(graphResId));
            return (NavGraph) Read(XDocument.Load(file).Root);
        }

        private static NavDestination Read(XElement element)
        {
            string Attr(XElement e, string name) =>
                (string) e.Attribute(ResourceTable.AndroidNs + name) ?? (string) e.Attribute(ResourceTable.AppNs + name);

            var id = ResourceTable.Reference(Attr(element, "id"));
            NavDestination destination;
            switch (element.Name.LocalName)
            {
                case "navigation":
                    var graph = new NavGraph(id, Attr(element, "label")) { StartDestination = ResourceTable.Reference(Attr(element, "startDestination")) };
                    // Dialog nodes are read like fragments and later shown as plain child
                    // fragments, not as dialogs the way the AndroidX dialog navigator shows them.
                    foreach (var child in element.Elements().Where(e => e.Name.LocalName is "fragment" or "activity" or "dialog" or "navigation" or "include"))
                    {
                        var node = child.Name.LocalName == "include"
                            ? Inflate(ResourceTable.Reference(Attr(child, "graph")))
                            : Read(child);
                        node.Parent = graph;
                        graph.Nodes.Add(node);
                    }

                    destination = graph;
                    break;
                default:
                    destination = new NavDestination(id, Attr(element, "label"))
                    {
                        ClassName = Attr(element, "name"),
                        IsActivity = element.Name.LocalName == "activity"
                    };
                    break;
            }

            foreach (var argument in element.Elements().Where(e => e.Name.LocalName == "argument"))
            {
                PutDefault(destination.DefaultArguments, Attr(argument, "name"), Attr(argument, "argType"), Attr(argument, "defaultValue"));
            }

            foreach (var actionElement in element.Elements().Where(e => e.Name.LocalName == "action"))
            {
                var action = new NavAction
                {
                    DestinationId = ResourceTable.Reference(Attr(actionElement, "destination")),
                    Options = new NavOptions
                    {
                        PopUpTo = ResourceTable.Reference(Attr(actionElement, "popUpTo")),
                        PopUpToInclusive = Attr(actionElement, "popUpToInclusive") == "true",
                        LaunchSingleTop = Attr(actionElement, "launchSingleTop") == "true"
                    }
                };
                foreach (var argument in actionElement.Elements().Where(e => e.Name.LocalName == "argument"))
                {
                    PutDefault(action.DefaultArguments, Attr(argument, "name"), Attr(argument, "argType"), Attr(argument, "defaultValue"));
                }

                destination.Actions[ResourceTable.Reference(Attr(actionElement, "id"))] = action;
            }

            return destination;
        }

        private static void PutDefault(Bundle bundle, string name, string type, string value)
        {
            if (name == null || value == null)
            {
                return;
            }

            switch (type)
            {
                case "integer":
                    bundle.PutInt(name, int.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "boolean":
                    bundle.PutBoolean(name, value == "true");
                    break;
                case "float":
                    // Stored as a double, whereas AndroidX stores a float argument as a float.
                    bundle.PutDouble(name, double.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                // Any other type, long and reference among them, goes in as a string here;
                // AndroidX parses those into their own types.
                default:
                    bundle.PutString(name, value == "@null" ? null : ResourceTable.Resolve(value));
                    break;
            }
        }
    }

    public class NavBackStackEntry : Java.Lang.Object, ILifecycleOwner
    {
        internal NavBackStackEntry(NavDestination destination, Bundle arguments, AndroidX.Fragment.App.Fragment fragment)
        {
            Destination = destination;
            Arguments = arguments;
            Fragment = fragment;
        }

        public NavDestination Destination { get; }

        public Bundle Arguments { get; }

        /// <summary>
        /// A fresh handle for each entry that nothing saves, unlike AndroidX, where it survives
        /// recreation of the activity.
        /// </summary>
        public SavedStateHandle SavedStateHandle { get; } = new SavedStateHandle();

        internal AndroidX.Fragment.App.Fragment Fragment { get; }

        public Lifecycle.Lifecycle Lifecycle => Fragment.Lifecycle;
    }

    /// <summary>
    /// Shows one destination at a time in its host: navigating detaches the shown fragment (its view
    /// goes, the instance stays) and adds the new one; popping removes the top fragment and attaches
    /// the one below again.
    /// </summary>
    public class NavController : Java.Lang.Object
    {
        private readonly NavHostFragment _host;
        private readonly List<NavBackStackEntry> _backStack = new List<NavBackStackEntry>();
        private readonly BackCallback _backCallback;

        internal NavController(NavHostFragment host)
        {
            _host = host;
            _backCallback = new BackCallback(this);
        }

        internal OnBackPressedCallback OnBackPressedCallback => _backCallback;

        public NavGraph Graph { get; private set; }

        public NavDestination CurrentDestination => _backStack.LastOrDefault()?.Destination ?? Graph;

        public NavBackStackEntry CurrentBackStackEntry => _backStack.LastOrDefault();

        public NavBackStackEntry PreviousBackStackEntry => _backStack.Count > 1 ? _backStack[^2] : null;

        public void SetGraph(int graphResId) => SetGraph(graphResId, null);

        /// <summary>
        /// Takes the graph and shows its start destination.
        /// </summary>
        public void SetGraph(int graphResId, Bundle startDestinationArgs)
        {
            while (_backStack.Count > 0)
            {
                PopTop();
            }

            Graph = NavGraph.Inflate(graphResId);
            var start = StartOf(Graph) ?? throw new Java.Lang.IllegalArgumentException("no start destination defined");
            Push(start, startDestinationArgs);
        }

        public void Navigate(int resId) => Navigate(resId, null);

        public void Navigate(int resId, Bundle args) => Navigate(resId, args, null);

        public void Navigate(int resId, Bundle args, NavOptions navOptions) => Navigate(resId, args, navOptions, null);

        /// <summary>
        /// resId is an action of the current destination (or of a graph around it) or a destination of
        /// the graph; anything else throws IllegalArgumentException, as on Android.
        /// </summary>
        public void Navigate(int resId, Bundle args, NavOptions navOptions, Navigator.IExtras navigatorExtras)
        {
            // navigatorExtras is never read, so shared elements from FragmentNavigator.Extras get
            // no transition, unlike AndroidX.
            var current = CurrentDestination ?? throw new Java.Lang.IllegalStateException("no current navigation node");
            NavAction action = null;
            for (var node = current; node != null && action == null; node = node.Parent)
            {
                node.Actions.TryGetValue(resId, out action);
            }

            var options = navOptions ?? action?.Options;
            var arguments = new Bundle(action?.DefaultArguments);
            arguments.PutAll(args);
            var destinationId = action != null ? action.DestinationId : resId;

            if (destinationId == 0)
            {
                if (options?.PopUpTo != 0 && options != null)
                {
                    PopBackStack(options.PopUpTo, options.PopUpToInclusive);
                }

                return;
            }

            var destination = Graph.FindNode(destinationId);
            if (destination == null)
            {
                var kind = action != null ? "destination" : "action/destination";
                throw new Java.Lang.IllegalArgumentException(
                    $"Navigation {kind} {ResourceTable.NameOrNumber(destinationId)} cannot be found from the current destination {current}");
            }

            if (destination is NavGraph graph)
            {
                destination = StartOf(graph);
            }

            if (options != null && options.PopUpTo != 0)
            {
                PopBackStack(options.PopUpTo, options.PopUpToInclusive);
            }

            // A single-top hit returns and keeps the old arguments; AndroidX hands the new
            // arguments to the top entry instead.
            if (options?.LaunchSingleTop == true && CurrentDestination?.Id == destination.Id)
            {
                return;
            }

            Push(destination, arguments);
        }

        public bool NavigateUp() => _backStack.Count > 1 && PopBackStack();

        public bool PopBackStack()
        {
            if (_backStack.Count == 0)
            {
                return false;
            }

            PopTop();
            ShowTop();
            return true;
        }

        /// <summary>
        /// Pops down to the destination, and it too when inclusive; false, with nothing popped, when
        /// it is not on the back stack.
        /// </summary>
        public bool PopBackStack(int destinationId, bool inclusive)
        {
            var index = _backStack.FindLastIndex(e => e.Destination.Id == destinationId);
            if (index < 0)
            {
                return false;
            }

            var keep = inclusive ? index : index + 1;
            if (keep == _backStack.Count)
            {
                return false;
            }

            while (_backStack.Count > keep)
            {
                PopTop();
            }

            ShowTop();
            return true;
        }

        private static NavDestination StartOf(NavGraph graph)
        {
            var start = graph.FindNode(graph.StartDestination);
            return start is NavGraph nested && nested != graph ? StartOf(nested) : start;
        }

        private void Push(NavDestination destination, Bundle args)
        {
            var arguments = new Bundle(destination.DefaultArguments);
            arguments.PutAll(args);

            var type = FindType(destination.ClassName)
                       ?? throw new Java.Lang.IllegalArgumentException($"Class {destination.ClassName} of {destination} not found");
            if (destination.IsActivity)
            {
                _host.RequireActivity().StartActivity(new Intent(_host.RequireContext(), type).PutExtras(arguments));
                return;
            }

            var fragment = (AndroidX.Fragment.App.Fragment) Activator.CreateInstance(type)!;
            fragment.Arguments = arguments;
            var transaction = _host.ChildFragmentManager.BeginTransaction();
            if (CurrentBackStackEntry?.Fragment is { } shown)
            {
                transaction.Detach(shown);
            }

            _backStack.Add(new NavBackStackEntry(destination, arguments, fragment));
            transaction.Add(NavHostFragment.ChildContainerId, fragment).SetPrimaryNavigationFragment(fragment).CommitNow();
            UpdateBackCallback();
        }

        private void PopTop()
        {
            var entry = _backStack[^1];
            _backStack.RemoveAt(_backStack.Count - 1);
            _host.ChildFragmentManager.BeginTransaction().Remove(entry.Fragment).CommitNow();
            UpdateBackCallback();
        }

        private void ShowTop()
        {
            if (CurrentBackStackEntry?.Fragment is { } top && top.IsDetached)
            {
                _host.ChildFragmentManager.BeginTransaction().Attach(top).SetPrimaryNavigationFragment(top).CommitNow();
            }
        }

        private void UpdateBackCallback() => _backCallback.Enabled = _backStack.Count > 1;

        private static Type FindType(string name)
        {
            if (name == null)
            {
                return null;
            }

            // Matched by the full .NET type name, ignoring case; a class name that starts with a
            // dot, which Android expands with the app's package, finds no type.
            return AppDomain.CurrentDomain.GetAssemblies()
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
                .FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
        }

        private sealed class BackCallback : OnBackPressedCallback
        {
            private readonly NavController _controller;

            public BackCallback(NavController controller) : base(false)
            {
                _controller = controller;
            }

            public override void HandleOnBackPressed() => _controller.PopBackStack();
        }
    }

    public static class Navigation
    {
        private const string ControllerTag = "nav_controller";

        /// <summary>
        /// The NavController of the view or of the nearest parent that has one.
        /// </summary>
        public static NavController FindNavController(View view)
        {
            for (var current = view; current != null; current = current.ParentView)
            {
                if (current.GetInternalTag(ControllerTag) is NavController controller)
                {
                    return controller;
                }
            }

            throw new Java.Lang.IllegalStateException($"View {view} does not have a NavController set");
        }

        public static NavController FindNavController(Android.App.Activity activity, int viewId)
        {
            var view = activity.FindViewById(viewId)
                       ?? throw new Java.Lang.IllegalArgumentException("ID does not reference a View inside this Activity");
            return FindNavController(view);
        }

        public static void SetViewNavController(View view, NavController controller) => view.SetInternalTag(ControllerTag, controller);
    }

    public static class ViewKt
    {
        public static NavController FindNavController(this View view) => Navigation.FindNavController(view);
    }
}

namespace AndroidX.Navigation.Fragment
{
    using AndroidX.Navigation;

    /// <summary>
    /// The navigation host: app:navGraph names the graph it shows.
    /// </summary>
    public class NavHostFragment : AndroidX.Fragment.App.Fragment
    {
        internal static readonly int ChildContainerId = ResourceTable.IdFor("id", "android:nav_host_fragment_container", true);

        private int _graphId;

        public NavController NavController { get; private set; }

        public static NavHostFragment Create(int graphResId) => new NavHostFragment { _graphId = graphResId };

        public override void OnInflate(Context context, IAttributeSet attrs, Bundle savedInstanceState)
        {
            base.OnInflate(context, attrs, savedInstanceState);
            _graphId = ResourceTable.Reference(attrs.GetAttributeValue("http://schemas.android.com/apk/res-auto", "navGraph"));
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            NavController = new NavController(this);
            // Registered whether or not the layout sets app:defaultNavHost; AndroidX intercepts
            // back only for the default host.
            RequireActivity().OnBackPressedDispatcher.AddCallback(this, NavController.OnBackPressedCallback);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) =>
            new FragmentContainerView(inflater.Context) { Id = ChildContainerId };

        /// <summary>
        /// The controller is set on the host's view and on its container, then the graph's start
        /// destination is shown the first time.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            Navigation.SetViewNavController(view, NavController);
            if (view.ParentView is { } parent && parent.Id == Id)
            {
                Navigation.SetViewNavController(parent, NavController);
            }

            if (NavController.Graph == null && _graphId != 0)
            {
                NavController.SetGraph(_graphId);
            }
        }
    }

    public class FragmentNavigator : Navigator
    {
        public sealed class Extras : Java.Lang.Object, IExtras
        {
            private Extras(IReadOnlyDictionary<View, string> sharedElements)
            {
                SharedElements = sharedElements;
            }

            public IReadOnlyDictionary<View, string> SharedElements { get; }

            public sealed class Builder : Java.Lang.Object
            {
                private readonly Dictionary<View, string> _sharedElements = new Dictionary<View, string>();

                public Builder AddSharedElement(View sharedElement, string name)
                {
                    _sharedElements[sharedElement] = name;
                    return this;
                }

                public Extras Build() => new Extras(_sharedElements);
            }
        }
    }
}
