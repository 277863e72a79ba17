namespace Courier.Services.Localization.Interfaces
{
    /// <summary>
    /// The app registers this service; no member of it is called yet.
    /// </summary>
    public interface ILocalizationSetupService
    {
    }
}
