/*
 * Content-based JSON dictionary text provider that also serves as the terminology provider;
 * TerminologyProviderBuilder builds one for its resources.
 */
using MvvmCross.Localization;
using MvvmCross.Plugin.JsonLocalization;
using Evrinor.Core.Interfaces;

namespace Evrinor.Core.Services
{
    public class EvrinorContentJsonDictionaryTextProvider
        : MvxContentJsonDictionaryTextProvider, IMvxTerminologyProvider
    {
        public EvrinorContentJsonDictionaryTextProvider() : base(true)
        {
        }
    }
}
