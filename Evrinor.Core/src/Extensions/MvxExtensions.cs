/*
 * Extension helpers for MvvmCross types. One assigns a backing field and raises change
 * notification only when the value differs. The other lists an assembly's creatable types whose
 * names end in ViewModel, skipping types marked ExcludeResource, as a name-to-name dictionary;
 * TextProviderBuilder uses that dictionary as its resource file list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using MvvmCross.ViewModels;
using MvvmCross.IoC;
using Evrinor.Core.Interfaces;
using Evrinor.Core.ViewModels;
using Evrinor.Core.Attributes;

namespace Evrinor.Core.Extensions
{
    public static class MvxExtensions
    {
        /// <summary>
        /// Returns true only when the field changed. The ref field is overwritten before the event
        /// fires, so handlers read the new value.
        /// </summary>
        public static bool SetAndRaisePropertyChanged<T>(this MvvmCross.ViewModels.MvxNotifyPropertyChanged prop,
            Expression<Func<T>> property, ref T oldValue, T newValue)
        {
            // Uses object.Equals, so two nulls count as equal and raise nothing.
            var isNew = !Equals(newValue, oldValue);

            if (isNew)
            {
                oldValue = newValue;
                prop.RaisePropertyChanged(property);
            }

            return isNew;
        }

        /// <summary>
        /// Gets the viewmodels of an assembly.
        /// </summary>
        /// <returns>The viewmodels.</returns>
        /// <param name="assembly">Assembly.</param>
        public static IDictionary<string, string> GetViewModels(this Assembly assembly)
            => assembly
                .CreatableTypes()
                .Where(t => t.Name.EndsWith("ViewModel"))
                .Where(vm => !vm.GetTypeInfo().GetCustomAttributes(typeof(ExcludeResource), false).Any())
                .ToDictionary(t => t.Name, t => t.Name);
    }
}
