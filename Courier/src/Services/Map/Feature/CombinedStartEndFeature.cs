/*
 * Builds a marker for a spot that is both start and end, with an icon that depends on which part
 * is completed. The type picks one of three image names, and the localized image service turns
 * that name into a path for the style. The service is taken from Splat's locator when the caller
 * passes none.
 */
using System;
using Courier.Services.Localization.Interfaces;
using Courier.Services.Map.Feature.Interfaces;
using Mapsui.Styles;
using Splat;

namespace Courier.Services.Map.Feature
{
  public class CombinedStartEndFeature : BaseFeature, IStyledFeature
  {
    private const string ImageNameDefault = "ic_location_start_end.png";
    
    private const string ImageNameStartCompleted =
      "ic_location_start_completed_end.png";
    
    private const string ImageNameEndCompleted =
      "ic_location_start_completed_end_completed.png";

    public CombinedStartEndFeature(
      Point point,
      CombinedStartEndType type,
      ILocalizedImageService localizedImageService = null)
      : base(point)
    {
      localizedImageService = localizedImageService ?? 
                              Locator.Current.GetService<ILocalizedImageService>();
      
      // Any other value, such as an integer cast to the enum, throws ArgumentException before any
      // style is built.
      var imageName = type switch
      {
        CombinedStartEndType.Default => ImageNameDefault,
        CombinedStartEndType.StartCompleted => ImageNameStartCompleted,
        CombinedStartEndType.EndCompleted => ImageNameEndCompleted,
        _ =>
          throw new ArgumentException("Not supported type", nameof(type))
      };
      
      Style = Helper.CreatePointStyle(
        localizedImageService.GetLocalizedImagePath(imageName));
    }

    public IStyle Style { get; }
  }
}
