// Stand-in for ReactiveUI's Android ControlFetcherMixin: WireUpControls sets each view property of an
// activity, fragment, view or view holder to the view of its layout whose id (a field of the app's
// Resource.Id) has the property's name, compared without case, or the name given in [WireUpResource].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Android.Views;

namespace ReactiveUI
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class WireUpResourceAttribute : Attribute
    {
        public WireUpResourceAttribute()
        {
        }

        public WireUpResourceAttribute(string resourceNameOverride)
        {
            ResourceNameOverride = resourceNameOverride;
        }

        public string ResourceNameOverride { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IgnoreResourceAttribute : Attribute
    {
    }

    public static class ControlFetcherMixin
    {
        public enum ResolveStrategy
        {
            /// <summary>Every view property.</summary>
            Implicit,

            /// <summary>Only the view properties marked [WireUpResource].</summary>
            ExplicitOptIn,

            /// <summary>Every view property not marked [IgnoreResource].</summary>
            ExplicitOptOut
        }

        public static void WireUpControls(this ILayoutViewHost layoutHost, ResolveStrategy resolveMembers = ResolveStrategy.Implicit) =>
            WireUp(layoutHost, layoutHost.View, resolveMembers);

        public static void WireUpControls(this View view, ResolveStrategy resolveMembers = ResolveStrategy.Implicit) =>
            WireUp(view, view, resolveMembers);

        public static void WireUpControls(this global::AndroidX.Fragment.App.Fragment fragment, View inflatedView, ResolveStrategy resolveMembers = ResolveStrategy.Implicit) =>
            WireUp(fragment, inflatedView, resolveMembers);

        public static void WireUpControls(this Android.App.Activity activity, ResolveStrategy resolveMembers = ResolveStrategy.Implicit) =>
            WireUp(activity, activity.Window.DecorView, resolveMembers);

        private static void WireUp(object target, View root, ResolveStrategy resolveMembers)
        {
            foreach (var property in ViewProperties(target.GetType(), resolveMembers))
            {
                var name = property.GetCustomAttribute<WireUpResourceAttribute>()?.ResourceNameOverride ?? property.Name;
                var id = ResourceTable.FindViewId(name);
                if (id == 0)
                {
                    throw new MissingFieldException($"Couldn't find a resource id named {name} for {target.GetType().Name}.{property.Name}");
                }

                var view = root.FindViewById(id)
                           ?? throw new MissingFieldException($"Failed to wire up {target.GetType().Name}.{property.Name}: the layout has no view with id {name}");
                // A view of the wrong type throws InvalidCastException here, and a missing id or
                // view throws MissingFieldException with this stub's own message. ReactiveUI
                // instead catches any failure while wiring a property and rethrows it as a
                // MissingFieldException that wraps the original error, so code catching only
                // MissingFieldException behaves differently in this stub.
                if (!property.PropertyType.IsInstanceOfType(view))
                {
                    throw new InvalidCastException($"Failed to wire up {target.GetType().Name}.{property.Name}: the view with id {name} is a {view.GetType().Name}, not a {property.PropertyType.Name}");
                }

                property.SetValue(target, view);
            }
        }

        /// <summary>
        /// The settable View-typed properties of the type and its base types up to the platform's, public
        /// or not.
        /// </summary>
        private static IEnumerable<PropertyInfo> ViewProperties(Type type, ResolveStrategy resolveMembers)
        {
            var platform = new[] { typeof(View).Assembly, typeof(global::AndroidX.Fragment.App.Fragment).Assembly, typeof(ControlFetcherMixin).Assembly };
            for (var current = type; current != null && !platform.Contains(current.Assembly); current = current.BaseType)
            {
                foreach (var property in current.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(View).IsAssignableFrom(property.PropertyType) || property.SetMethod == null || property.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }

                    var include = resolveMembers switch
                    {
                        ResolveStrategy.ExplicitOptIn => property.GetCustomAttribute<WireUpResourceAttribute>() != null,
                        ResolveStrategy.ExplicitOptOut => property.GetCustomAttribute<IgnoreResourceAttribute>() == null,
                        _ => true
                    };
                    if (include)
                    {
                        yield return property;
                    }
                }
            }
        }
    }
}
