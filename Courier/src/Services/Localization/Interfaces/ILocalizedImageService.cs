/*
 * Maps an image name to the path of its localized variant.
 */
namespace Courier.Services.Localization.Interfaces
{
    public interface ILocalizedImageService
    {
        string GetLocalizedImagePath(string imageName);
    }
}
