/*
 * Stores per-user application settings through the cross-platform Settings plugin. Each property
 * reads and writes the platform store on every access and caches nothing in the class, so separate
 * instances see the same values. Each property pairs a private key string with a default that is
 * returned while nothing has been stored under that key.
 */
using Evrinor.Core.Interfaces;

namespace Evrinor.Core.Services
{
    /// <summary>
    /// EvrinorSettingsService.
    ///
    /// Contains all the settings for this application for the user.
    /// </summary>
    public class EvrinorSettingsService : IEvrinorSettingsService
    {
        /// <summary>
        /// Returned while no username is stored.
        /// </summary>
        private const string DEFAULT_USERNAME = "";
        private const string KEY_USERNAME = "_evrinor_username";

        /// <summary>
        /// Has no default constant; the getter passes true directly.
        /// </summary>
        private const string KEY_ASK_SHOW_MAP = "_evrinor_ask_show_map";

        /// <summary>
        /// The map is shown until it is turned off.
        /// </summary>
        private const bool DEFAULT_KEY_SHOW_MAP = true;
        private const string KEY_SHOW_MAP = "_evrinor_show_map";

        private const bool DEFAULT_GOOGLE_NAVIGATION_BY_DEFAULT = true;
        private const string KEY_GOOGLE_NAVIGATION_BY_DEFAULT = "_evrinor_google_navigation_by_default";

        private const string DEFAULT_PASSWORD = "";
        private const string KEY_PASSWORD = "_evrinor_password";

        /// <summary>
        /// Default for SavePassword while nothing is stored.
        /// </summary>
        private const bool SAVE_PASSWORD = false;
        private const string KEY_SAVE_PASSWORD = "_evrinor_save_password";

        private const string DEFAULT_DOMAIN = "";
        private const string KEY_DOMAIN = "_evrinor_domain";

        /// <summary>
        /// Empty string until a language is stored.
        /// </summary>
        private const string DEFAULT_KEY_LANGUAGE = "";
        private const string KEY_LANGUAGE = "_evrinor_chosen_language";

        /// <summary>
        /// Location updates stay off until enabled; ResetSendLocationUpdates writes the same value
        /// back.
        /// </summary>
        private const bool DEFAULT_SEND_LOCATION_UPDATES = false;
        private const string KEY_SEND_LOCATION_UPDATES = "_evrinor_send_location_updates";

        private const bool DEFAULT_SHOW_UNFORMATTED_ADDRESS = true;
        private const string KEY_SHOW_UNFORMATTED_ADDRESS = "_evrinor_show_unformatted_address";

        /// <summary>
        /// Gets the settings service.
        /// </summary>
        /// <value>The settings.</value>
        private static Plugin.Settings.Abstractions.ISettings AppSettings => Plugin.Settings.CrossSettings.Current;

        public string Username
        {
            get => AppSettings.GetValueOrDefault(KEY_USERNAME, DEFAULT_USERNAME);
            set => AppSettings.AddOrUpdateValue(KEY_USERNAME, value);
        }

        public bool AskShowMap
        {
            get => AppSettings.GetValueOrDefault(KEY_ASK_SHOW_MAP, true);
            set => AppSettings.AddOrUpdateValue(KEY_ASK_SHOW_MAP, value);
        }

        public bool ShowMap
        {
            get => AppSettings.GetValueOrDefault(KEY_SHOW_MAP, DEFAULT_KEY_SHOW_MAP);
            set => AppSettings.AddOrUpdateValue(KEY_SHOW_MAP, value);
        }

        public bool GoogleNavigationByDefault
        {
            get => AppSettings.GetValueOrDefault(KEY_GOOGLE_NAVIGATION_BY_DEFAULT, DEFAULT_GOOGLE_NAVIGATION_BY_DEFAULT);
            set => AppSettings.AddOrUpdateValue(KEY_GOOGLE_NAVIGATION_BY_DEFAULT, value);
        }

        public string Password
        {
            get => AppSettings.GetValueOrDefault(KEY_PASSWORD, DEFAULT_PASSWORD);
            set => AppSettings.AddOrUpdateValue(KEY_PASSWORD, value);
        }

        public bool SavePassword
        {
            get => AppSettings.GetValueOrDefault(KEY_SAVE_PASSWORD, SAVE_PASSWORD);
            set => AppSettings.AddOrUpdateValue(KEY_SAVE_PASSWORD, value);
        }

        public string Domain
        {
            get => AppSettings.GetValueOrDefault(KEY_DOMAIN, DEFAULT_DOMAIN);
            set => AppSettings.AddOrUpdateValue(KEY_DOMAIN, value);
        }

        public string Language
        {
            get => AppSettings.GetValueOrDefault(KEY_LANGUAGE, DEFAULT_KEY_LANGUAGE);
            set => AppSettings.AddOrUpdateValue(KEY_LANGUAGE, value);
        }

        public bool SendLocationUpdates
        {
            get => AppSettings.GetValueOrDefault(KEY_SEND_LOCATION_UPDATES, DEFAULT_SEND_LOCATION_UPDATES);
            set => AppSettings.AddOrUpdateValue(KEY_SEND_LOCATION_UPDATES, value);
        }

        public bool ShowUnformattedAddress
        {
            get => AppSettings.GetValueOrDefault(KEY_SHOW_UNFORMATTED_ADDRESS, DEFAULT_SHOW_UNFORMATTED_ADDRESS);
            set => AppSettings.AddOrUpdateValue(KEY_SHOW_UNFORMATTED_ADDRESS, value);
        }

        /// <summary>
        /// Writes false to the store rather than removing the key.
        /// </summary>
        public void ResetSendLocationUpdates()
        {
            this.SendLocationUpdates = false;
        }
    }
}
