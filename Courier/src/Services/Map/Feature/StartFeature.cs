/*
 * Map marker for the route start, with a culture-specific start icon resolved when the feature is
 * created.
 */
using Courier.Services.Localization.Interfaces;
using Mapsui.Geometries;
using Mapsui.Providers;
using Mapsui.Styles;
using Courier.Services.Map.Feature.Interfaces;
using Splat;

namespace Courier.Services.Map.Feature
{
    public class StartFeature : BaseFeature, IStyledFeature, IFeature
    {
        private const string ImageName = "ic_location_start.png";
        public StartFeature(Point point, ILocalizedImageService localizedImageService = null) : base(point)
        {
            // When no service is passed in, one is resolved from the Splat locator.
            localizedImageService ??= Locator.Current.GetService<ILocalizedImageService>();

            // The style is built once here, so a later culture change does not update an existing
            // feature.
            Style = Helper.CreatePointStyle(localizedImageService.GetLocalizedImagePath(ImageName));
        }

        public IStyle Style { get; }
    }
}
