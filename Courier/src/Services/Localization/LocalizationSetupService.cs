using Courier.Services.Localization.Interfaces;

namespace Courier.Services.Localization
{
    /// <summary>
    /// Registered by the app; no member of it is called yet.
    /// </summary>
    public class LocalizationSetupService : ILocalizationSetupService
    {
    }
}
