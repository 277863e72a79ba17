/*
 * Text provider builder for terminology. The base class loads each ResourceFiles entry through
 * EvrinorContentJsonDictionaryTextProvider, rooted at the terminology folder constant instead of
 * the general resource folder that TextProviderBuilder uses.
 */
using Evrinor.Core.Interfaces;
using MvvmCross.Plugin.JsonLocalization;
using System.Collections.Generic;

namespace Evrinor.Core.Services
{
    /// <summary>
    /// Loads the single "Terminology" resource from BabelResources/Terminology using the Evrinor
    /// text provider.
    /// </summary>
    public class TerminologyProviderBuilder : MvxTextProviderBuilder
        , IMvxTerminologyProviderBuilder
    {
        public TerminologyProviderBuilder()
            : base(Constants.GeneralNamespace, Constants.RootFolderForTerminology,
            new EvrinorContentJsonDictionaryTextProvider())
        {
        }

        /// <summary>
        /// A new dictionary is built on each read.
        /// </summary>
        protected override System.Collections.Generic.IDictionary<string, string> ResourceFiles
            => new Dictionary<string, string>
            {
                { "Terminology", "Terminology" }
            };
    }
}
