/*
 * Builds a marker for a completed start. Its style uses the localized path of one fixed image
 * name, and the image service comes from Splat's locator when the caller passes none.
 */
using Courier.Services.Localization.Interfaces;
using Courier.Services.Map.Feature.Interfaces;
using Mapsui.Styles;
using Splat;

namespace Courier.Services.Map.Feature
{
  public class CompletedStartFeature : BaseFeature, IStyledFeature
  {
    private const string ImageName = "ic_location_start_completed.png";

    public CompletedStartFeature(
      Point point,
      ILocalizedImageService localizedImageService = null)
      : base(point)
    {
      localizedImageService = localizedImageService ?? 
                              Locator.Current.GetService<ILocalizedImageService>();
      
      Style = Helper.CreatePointStyle(
        localizedImageService.GetLocalizedImagePath(ImageName));
    }

    public IStyle Style { get; }
  }
}
