/*
 * Declares one action that navigates to the application's settings.
 */
namespace Evrinor.Core.Interfaces.EvrinorService
{
	public interface ISettingsService
	{
		void NavigateToApplicationSettings();
	}
}
