/*
 * Map marker for a stop, drawn with a fixed icon that is not localized.
 */
using Mapsui.Providers;
using Mapsui.Styles;
using Courier.Services.Map.Feature.Interfaces;

namespace Courier.Services.Map.Feature
{
    public class StopFeature : BaseFeature, IStyledFeature, IFeature
    {
        private const string StopLocationIconPath = "Courier.Resources.Images.ic_stop_location.png";

        /// <summary>
        /// Each instance builds its own point style from the same embedded image path.
        /// </summary>
        public IStyle Style { get; } = Helper.CreatePointStyle(StopLocationIconPath);

        public StopFeature(Point point) : base(point)
        {
        }
    }
}
