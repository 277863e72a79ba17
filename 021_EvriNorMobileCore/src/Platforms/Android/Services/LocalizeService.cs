using System.Globalization;
using EvriNor.Mobile.Core.Services.Interfaces;

namespace EvriNor.Mobile.Core.Platforms.Android.Services
{
    /// <summary>
    /// Keeps the app's language in the process cultures.
    /// </summary>
    public class LocalizeService : ILocalizeService
    {
        public CultureInfo GetCurrentCultureInfo() => CultureInfo.CurrentUICulture;

        public void SetLocale(CultureInfo cultureInfo)
        {
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
            CultureInfo.CurrentCulture = cultureInfo;
            CultureInfo.CurrentUICulture = cultureInfo;

            CoreLib.CultureSetupHandler?.Invoke(cultureInfo);
        }
    }
}
