/*
 * Memory layer over a fixed set of features that each carry their own style. The theme returns
 * each feature's Style, or null for a feature that is not an IStyledFeature.
 */
using System.Collections.Generic;
using Courier.Services.Map.Feature.Interfaces;
using Mapsui.Layers;
using Mapsui.Providers;
using Mapsui.Styles;
using Mapsui.Styles.Thematics;

namespace Courier.Services.Map
{
  public class DynamicStyleLayer : MemoryLayer
  {
    public DynamicStyleLayer(IEnumerable<IStyledFeature> points)
    {
      Name = "DynamicStyleLayer";
      DataSource = new MemoryProvider(points);
      Style = new CustomTheme(feature =>
        (feature as IStyledFeature)?.Style);
    }
  }
}
