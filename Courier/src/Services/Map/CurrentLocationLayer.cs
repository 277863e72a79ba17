/*
 * Shows the current position as one rotated marker that glides between successive location fixes.
 * Each location passes a 0.1 s throttle and then rebuilds the marker style with its rotation. It
 * also replaces the single feature in the memory provider. Once the map has asked for data, the
 * stored extent, resolution and change type are replayed through RefreshData. RefreshData feeds
 * the provider's features to the animator on a background task. Each animated step raises
 * DataChanged so the map redraws, and disposing the layer ends the location subscription.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Mapsui;
using Mapsui.Fetcher;
using Mapsui.Geometries;
using Mapsui.Layers;
using Mapsui.Providers;
using Mapsui.Styles;

namespace Courier.Services.Map
{
  public class CurrentLocationLayer : BaseLayer, IDisposable
  {
    private const string CurrentLocationLayerName = "CurrentLocationLayer";
    private const string PointIdField = "ID";
    private const string ImagePath = "Courier.Resources.Images.ic_current_location.png";
    private const int DefaultRotation = 0;

    private readonly AnimatedFeatures _animatedFeatures;
    private readonly MemoryProvider _memoryProvider;
    private readonly IDisposable _locationsSubscription;

    private BoundingBox _extent;
    private double _resolution;
    private ChangeType _changeType;

    public CurrentLocationLayer(IObservable<Point> currentLocations)
    {
      if (currentLocations == null)
      {
        throw new ArgumentNullException(nameof(currentLocations));
      }

      _memoryProvider = new MemoryProvider();
      // Animator for features matched by the ID field, moving them along a sine ease-in-out curve;
      // the 8 is passed to AnimatedFeatures as it stands.
      _animatedFeatures = new AnimatedFeatures(8)
      {
        IdField = PointIdField,
        Function = EasingFunction.SineEaseInOut
      };

      // Each intermediate animated position raises DataChanged, so the marker is redrawn while it
      // moves and not only when a fix arrives.
      _animatedFeatures.AnimatedPositionChanged += (sender, args) =>
        OnDataChanged(new DataChangedEventArgs());

      Name = CurrentLocationLayerName;
      Style = Helper.CreatePointStyle(
        ImagePath,
        DefaultRotation);

      // Throttle forwards a location only after 0.1 s pass with no newer one, so a burst of fixes
      // yields just its last.
      _locationsSubscription = currentLocations
        .Throttle(TimeSpan.FromSeconds(0.1))
        .Do(currentLocation =>
        {
          Style = Helper.CreatePointStyle(
            ImagePath,
            currentLocation.Rotation);

          // Replacing rather than adding keeps exactly one feature, which carries the ID value the
          // animator matches on.
          _memoryProvider.ReplaceFeatures(new[]
          {
            Helper.ToFeature(currentLocation, PointIdField)
          });

          // _extent stays null until the map first calls RefreshData, so earlier fixes only update
          // the provider.
          if (_extent != null)
          {
            RefreshData(_extent, _resolution, _changeType);
          }
        })
        .Subscribe();
    }

    public override BoundingBox Envelope => _memoryProvider.GetExtents();

    public override IEnumerable<IFeature> GetFeaturesInView(
      BoundingBox extent,
      double resolution)
    {
      return _animatedFeatures.GetFeatures();
    }

    public override void RefreshData(
      BoundingBox extent,
      double resolution,
      ChangeType changeType)
    {
      // Stored so that later location updates can refresh with the view the map last requested.
      _extent = extent;
      _resolution = resolution;
      _changeType = changeType;

      // The visible provider features are handed to the animator off the calling thread, and
      // DataChanged follows once they are added.
      Task.Factory
        .StartNew(() =>
        {
          _animatedFeatures
            .AddFeatures(_memoryProvider.GetFeaturesInView(extent, resolution));
          OnDataChanged(new DataChangedEventArgs());
        });
    }

    public void Dispose()
    {
      _locationsSubscription.Dispose();
    }
  }
}
