/*
 * Declares a builder that exposes an MvvmCross text provider and loads resources from a named
 * localization folder.
 */
using MvvmCross.Localization;

namespace Evrinor.Core.Interfaces
{
	public interface IMvxTerminologyProviderBuilder
	{
		IMvxTextProvider TextProvider { get; }
		void LoadResources(string whichLocalizationFolder);
	}
}
