/*
 * Declares read-write user settings: credentials, domain, map and navigation choices, language,
 * and flags for location updates and unformatted addresses.
 */
namespace Evrinor.Core.Interfaces
{
	public interface IEvrinorSettingsService
	{
		string Username { get; set; }

		string Password { get; set; }

		bool SavePassword { get; set; }

		string Domain { get; set; }

		bool AskShowMap { get; set; }

		bool ShowMap { get; set; }

		bool GoogleNavigationByDefault { get; set; }

		string Language { get; set; }

		void ResetSendLocationUpdates();

		bool SendLocationUpdates { get; set; }

		bool ShowUnformattedAddress { get; set; }
	}
}
