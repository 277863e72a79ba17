using System.Globalization;

namespace EvriNor.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// The language the app shows.
    /// </summary>
    public interface ILocalizeService
    {
        CultureInfo GetCurrentCultureInfo();

        /// <summary>
        /// Switches the app to the given culture and reports it through
        /// <see cref="CoreLib.CultureSetupHandler"/>.
        /// </summary>
        void SetLocale(CultureInfo cultureInfo);
    }
}
