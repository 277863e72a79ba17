/*
 * Supplies the JSON text resources to load: one per view model name, plus a fixed set of shared
 * sections. Names come from every view model assembly of the resolved MvvmCross setup, or from
 * this class's own assembly when no setup is registered. Each entry maps a name to the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QualaDor.Plugins.Logger;
using MvvmCross;
using MvvmCross.Plugin.JsonLocalization;
using Evrinor.Core.Extensions;
using Evrinor.Core.Interfaces;

namespace Evrinor.Core.Services
{
    /// <summary>
    /// <see cref="TextProviderBuilder"/>.
    ///
    /// The service for returning filenames as keys, and filenames as values.
    /// </summary>
    public class TextProviderBuilder : MvxTextProviderBuilder
    {
        private const string SETUP_NOT_RESOLVED_MESSAGE =
            "Could not resolve the IMvxSetup. Returning the ViewModels from the current Assembly.";

        private ILogService _logService;

        protected ILogService LogService => _logService = _logService ?? Mvx.Resolve<ILogService>();

        public TextProviderBuilder()
            : base(Constants.GeneralNamespace, Constants.RootFolderForResources)
        {
        }

        /// <summary>
        /// Generates all the Filenames based on the ViewModels in the currently running <see cref="IMvxSetup"/>.
        ///
        /// We need to specifically hardcode the 3 base ViewModels to contain a specific base set of terminology.
        /// </summary>
        /// <value>The resource files.</value>
        protected override IDictionary<string, string> ResourceFiles
        {
            get
            {
                // The fallback returns only the view models of this class's assembly, without the
                // fixed entries added below.
                if (!Mvx.TryResolve(out IMvxSetup setup))
                {
                    LogService.Error(SETUP_NOT_RESOLVED_MESSAGE);
                    return Assembly.GetViewModels();
                }

                IDictionary<string, string> toReturn = new Dictionary<string, string>();

                foreach (var assembly in setup.ViewModelAssemblies)
                {
                    // Each pass adds the next assembly's view models, filters, then groups by key
                    // and keeps the first, so a name found in two assemblies appears once. Names
                    // containing QuestionViewModel or SignaturePadViewModel are dropped unless
                    // they contain IntegerQuestionViewModel; for example, TextQuestionViewModel is
                    // dropped.
                    toReturn = toReturn
                        .Concat(assembly.GetViewModels())
                        .Where(w => w.Key.Contains(nameof(Core.ViewModels.IntegerQuestionViewModel)) ||
                                        (!w.Key.Contains("QuestionViewModel") &&
                                         !w.Key.Contains("SignaturePadViewModel")))
                        .GroupBy(d => d.Key)
                        .ToDictionary(d => d.Key, d => d.First().Value);
                }

                // Add throws on an existing key, so these names must not come out of the scan;
                // BaseReporterQuestionViewModel, for one, is filtered out above and added back
                // here.
                toReturn.Add(nameof(Core.ViewModels.BaseViewModel), nameof(Core.ViewModels.BaseViewModel));
                toReturn.Add(nameof(Core.ViewModels.BaseMapsViewModel), nameof(Core.ViewModels.BaseMapsViewModel));
                toReturn.Add(nameof(Core.ViewModels.BaseReporterQuestionViewModel), nameof(Core.ViewModels.BaseReporterQuestionViewModel));
                toReturn.Add(nameof(Core.ViewModels.ReporterViewModel), nameof(Core.ViewModels.ReporterViewModel));
                // Sections that are not view models, such as the texts QueueHelper reads.
                toReturn.Add("EnumTranslations", "EnumTranslations");
                toReturn.Add("QueueHelper", "QueueHelper");
                toReturn.Add("Notification", "Notification");
                toReturn.Add("Constraint", "Constraint");

                return toReturn;
            }
        }

        /// <summary>
        /// Uses the runtime type's assembly, so a subclass reads its own assembly in the fallback.
        /// </summary>
        private Assembly Assembly => GetType().GetTypeInfo().Assembly;
    }
}
