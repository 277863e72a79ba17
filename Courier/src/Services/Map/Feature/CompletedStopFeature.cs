/*
 * Builds a marker for a completed stop, styled from one fixed embedded image path that, unlike the
 * start and end markers, is not localized.
 */
using Courier.Services.Map.Feature.Interfaces;
using Mapsui.Styles;

namespace Courier.Services.Map.Feature
{
  public class CompletedStopFeature : BaseFeature, IStyledFeature
  {
    private const string StopLocationIconPathCompleted =
      "Courier.Resources.Images.ic_stop_location_completed.png";

    public CompletedStopFeature(Point point) : base(point)
    {
      Style = Helper.CreatePointStyle(StopLocationIconPathCompleted);
    }

    public IStyle Style { get; }
  }
}
