// Stand-in for Android.Views.LayoutInflater and the attribute sets of layout XML: builds a view tree
// from the app's res/layout files. A tag names a stand-in or app view class (TextView,
// androidx.recyclerview.widget.RecyclerView, courier.droid.views.Menu, ...); each view is made through
// its (Context, IAttributeSet) constructor, so it reads its own attributes as on Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Util
{
    public interface IAttributeSet : IJavaObject
    {
        string GetAttributeValue(string namespaceUri, string name);
    }
}

namespace Android.Views
{
    /// <summary>
    /// The attributes of one layout element; Get reads an android: or app: attribute by its local name.
    /// </summary>
    internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        private readonly List<XAttribute> _attributes;

        public XmlAttributeSet(XElement element)
        {
            Element = element;
            _attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration && !a.Name.NamespaceName.EndsWith("/tools", StringComparison.Ordinal)).ToList();
        }

        public XElement Element { get; }

        public string GetAttributeValue(string namespaceUri, string name) => (string) Element.Attribute(XName.Get(name, namespaceUri ?? ""));

        public string Get(string localName) =>
            (string) Element.Attribute(ResourceTable.AndroidNs + localName)
            ?? (string) Element.Attribute(ResourceTable.AppNs + localName)
            ?? (string) Element.Attribute(localName);
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        /// <summary>
        /// Keys compare without case, so a tag spelled in any casing finds its class; Android
        /// matches class names exactly.
        /// </summary>
        private static readonly Dictionary<string, Type> ViewTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<Assembly> IndexedAssemblies = new HashSet<Assembly>();

        protected LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>
        /// Asked first for every tag; a null answer leaves the tag to the inflater.
        /// </summary>
        public IFactory2 Factory2 { get; set; }

        /// <summary>
        /// A new inflater on every call; Android gives the context's inflater service, the same
        /// object each time for one context.
        /// </summary>
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public static LayoutInflater FromContext(Context context) => From(context);

        public LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext) { Factory2 = Factory2 };

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var element = Load(resource);
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }

                InflateChildren(element, root);
                return root;
            }

            var attrs = new XmlAttributeSet(element);
            var view = CreateView(root, element, attrs);
            var layoutParams = root?.GenerateLayoutParams(attrs);
            if (layoutParams != null && !attachToRoot)
            {
                view.LayoutParameters = layoutParams;
            }

            InflateChildren(element, view as ViewGroup);
            if (root != null && attachToRoot)
            {
                root.AddView(view, layoutParams);
                return root;
            }

            return view;
        }

        private static XElement Load(int resource)
        {
            var file = ResourceTable.FileOf(resource, ".xml")
                       ?? throw new Android.Content.Res.Resources.NotFoundException("Layout resource ID #" + ResourceTable.NameOrNumber(resource));
            return XDocument.Load(file).Root;
        }

        private void InflateChildren(XElement parent, ViewGroup group)
        {
            foreach (var element in parent.Elements())
            {
                if (group == null)
                {
                    throw new InflateException($"{parent.Name.LocalName} is not a ViewGroup and cannot hold {element.Name.LocalName}");
                }

                switch (element.Name.LocalName)
                {
                    case "requestFocus":
                        group.RequestFocus();
                        break;
                    case "include":
                        Include(element, group);
                        break;
                    default:
                        var attrs = new XmlAttributeSet(element);
                        var view = CreateView(group, element, attrs);
                        var layoutParams = group.GenerateLayoutParams(attrs);
                        InflateChildren(element, view as ViewGroup);
                        if (view.ParentView == null)
                        {
                            group.AddView(view, layoutParams);
                        }

                        break;
                }
            }

        }

        /// <summary>
        /// &lt;include layout="@layout/name"/&gt;: the included root takes the include's id, visibility
        /// and, when it gives a size, its layout attributes.
        /// </summary>
        private void Include(XElement include, ViewGroup group)
        {
            var includeAttrs = new XmlAttributeSet(include);
            var element = Load(ResourceTable.Reference(includeAttrs.Get("layout") ?? (string) include.Attribute("layout")));
            if (element.Name.LocalName == "merge")
            {
                InflateChildren(element, group);
                return;
            }

            var attrs = new XmlAttributeSet(element);
            var view = CreateView(group, element, attrs);
            var layoutParams = includeAttrs.Get("layout_width") != null
                ? group.GenerateLayoutParams(includeAttrs)
                : group.GenerateLayoutParams(attrs);
            if (includeAttrs.Get("id") is { } id)
            {
                view.Id = ResourceTable.Reference(id);
            }

            switch (includeAttrs.Get("visibility"))
            {
                case "invisible":
                    view.Visibility = ViewStates.Invisible;
                    break;
                case "gone":
                    view.Visibility = ViewStates.Gone;
                    break;
            }

            InflateChildren(element, view as ViewGroup);
            group.AddView(view, layoutParams);
        }

        private View CreateView(View parent, XElement element, XmlAttributeSet attrs)
        {
            var name = element.Name.LocalName == "view" ? (string) element.Attribute("class") : element.Name.LocalName;
            var view = Factory2?.OnCreateView(parent, name, Context, attrs)
                       ?? (Context as IFactory2)?.OnCreateView(parent, name, Context, attrs);
            if (view != null)
            {
                return view;
            }

            var type = FindViewType(name) ?? throw new InflateException("Binary XML file: Error inflating class " + name);
            var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null)
                              ?? throw new InflateException($"Binary XML file: Error inflating class {name}: no ({nameof(Context)}, {nameof(IAttributeSet)}) constructor");
            try
            {
                return (View) constructor.Invoke(new object[] { Context, attrs });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // Rethrows the view constructor's own exception with its stack; Android wraps it
                // in an InflateException.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// A plain tag is a platform view (android.widget, android.view); a dotted tag is a class
        /// name compared without case (a Java package spelling such as androidx.x.Y or
        /// com.google.android.material.x.Y matches its .NET namespace).
        /// </summary>
        internal static Type FindViewType(string name)
        {
            // Plain tags try Android.Widget, Android.Views and Android.Webkit; Android's inflater
            // also tries android.app and looks in android.view last.
            var candidates = name.Contains('.')
                ? new[] { name, name.StartsWith("com.", StringComparison.Ordinal) ? name.Substring(4) : name }
                : new[] { "Android.Widget." + name, "Android.Views." + name, "Android.Webkit." + name };
            for (var pass = 0; pass < 2; pass++)
            {
                lock (ViewTypes)
                {
                    foreach (var candidate in candidates)
                    {
                        if (ViewTypes.TryGetValue(candidate, out var type))
                        {
                            return type;
                        }
                    }

                    if (pass == 0)
                    {
                        IndexViewTypes();
                    }
                }
            }

            return null;
        }

        private static void IndexViewTypes()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && IndexedAssemblies.Add(a)))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
                {
                    ViewTypes.TryAdd(type.FullName!.Replace('+', '.'), type);
                    foreach (var register in type.GetCustomAttributes<RegisterAttribute>(false))
                    {
                        ViewTypes.TryAdd(register.Name.Replace('/', '.'), type);
                    }
                }
            }
        }

        public interface IFactory2 : IJavaObject
        {
            View OnCreateView(View parent, string name, Context context, IAttributeSet attrs);
        }
    }
}
