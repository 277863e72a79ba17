using MvvmCross.Localization;

namespace Evrinor.Core.Interfaces
{
	/// <summary>
	/// The text provider that serves the customer's terminology.
	/// </summary>
	public interface IMvxTerminologyProvider : IMvxTextProvider
	{
	}
}
