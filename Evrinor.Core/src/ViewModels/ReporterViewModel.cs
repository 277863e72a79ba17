/*
 * An empty view model marked ExcludeResource that adds nothing to BaseViewModel.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;
using Version.Plugin.Abstractions;
using Evrinor.Core.Attributes;

namespace Evrinor.Core.ViewModels
{
    [ExcludeResource]
    public class ReporterViewModel : BaseViewModel
    {
        public ReporterViewModel()
        {
        }
    }
}
