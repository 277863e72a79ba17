using System.Globalization;

namespace EvriNor.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// The language the app shows.
    /// </summary>
    public interface ILocalizeService
    {
        CultureInfo GetCurrentCultureInfo();
    }
}
