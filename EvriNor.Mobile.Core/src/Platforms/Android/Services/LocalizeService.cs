using System.Globalization;
using EvriNor.Mobile.Core.Services.Interfaces;

namespace EvriNor.Mobile.Core.Platforms.Android.Services
{
    /// <summary>
    /// The app's language is the process's UI culture.
    /// </summary>
    public class LocalizeService : ILocalizeService
    {
        public CultureInfo GetCurrentCultureInfo() => CultureInfo.CurrentUICulture;
    }
}
