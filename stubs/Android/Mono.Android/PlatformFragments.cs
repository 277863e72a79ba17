// Stand-in for the platform (android.app) fragments of a layout: a <fragment android:name="..."/> whose
// class is an Android.App.Fragment (such as a map fragment) gets a container view with the element's id,
// and the activity's platform FragmentManager finds the fragment by that id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class FragmentManager
    {
        private readonly Dictionary<int, Fragment> _layoutFragments = new Dictionary<int, Fragment>();

        /// <summary>
        /// The container of a layout's platform fragment, or null when the element is something else.
        /// </summary>
        internal View CreateFragmentView(string name, Context context, IAttributeSet attrs)
        {
            if (name != "fragment")
            {
                return null;
            }

            var className = attrs.GetAttributeValue("http://schemas.android.com/apk/res/android", "name")
                            ?? attrs.GetAttributeValue(null, "class");
            var type = className == null ? null : FindType(className);
            if (type == null)
            {
                return null;
            }

            var container = new FrameLayout(context, attrs);
            _layoutFragments[container.Id] = (Fragment) Activator.CreateInstance(type)!;
            return container;
        }

        private static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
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
                .FirstOrDefault(t => typeof(Fragment).IsAssignableFrom(t) && !t.IsAbstract && string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
    }
}
