/*
 * Setup contract that gives the view model assemblies and the type of the starting view model.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Evrinor.Core.ViewModels;

namespace Evrinor.Core.Interfaces
{
    public interface IMvxSetup
    {
        IEnumerable<Assembly> ViewModelAssemblies { get; }
        Type StartingViewModel { get; }
    }
}
