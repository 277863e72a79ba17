// Stand-in for Mapsui.Layers: the layers a map is made of. They keep their features and hand out
// those in view; there is no drawing here (the Android stand-in's map control does that).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BruTile;
using BruTile.Cache;
using Mapsui.Fetcher;
using Mapsui.Geometries;
using Mapsui.Providers;
using Mapsui.Rendering;
using Mapsui.Styles;

namespace Mapsui.Layers
{
    public interface ILayer
    {
        string Name { get; set; }

        IStyle Style { get; set; }

        /// <summary>
        /// The box around the layer's data; null when it has none.
        /// </summary>
        BoundingBox Envelope { get; }

        /// <summary>
        /// The zoom levels the layer's data comes in, coarsest first; empty when any will do.
        /// </summary>
        IReadOnlyList<double> Resolutions { get; }

        IEnumerable<IFeature> GetFeaturesInView(BoundingBox extent, double resolution);

        /// <summary>
        /// Tells the layer the view changed, so it can get the data for it.
        /// </summary>
        void RefreshData(BoundingBox extent, double resolution, ChangeType changeType);
    }

    public abstract class BaseLayer : ILayer
    {
        public string Name { get; set; }

        public IStyle Style { get; set; }

        public abstract BoundingBox Envelope { get; }

        public virtual IReadOnlyList<double> Resolutions => Array.Empty<double>();

        public abstract IEnumerable<IFeature> GetFeaturesInView(BoundingBox extent, double resolution);

        public abstract void RefreshData(BoundingBox extent, double resolution, ChangeType changeType);

        /// <summary>
        /// Tells that the layer's data changed; nothing is drawn here, so nothing is redrawn.
        /// </summary>
        protected virtual void OnDataChanged(DataChangedEventArgs args)
        {
        }
    }

    public class MemoryLayer : BaseLayer
    {
        public IProvider DataSource { get; set; }

        public override BoundingBox Envelope => DataSource?.GetExtents();

        public override IEnumerable<IFeature> GetFeaturesInView(BoundingBox extent, double resolution)
        {
            return DataSource?.GetFeaturesInView(extent, resolution) ?? Enumerable.Empty<IFeature>();
        }

        public override void RefreshData(BoundingBox extent, double resolution, ChangeType changeType)
        {
            // The features are all in memory already.
        }
    }

    public class TileLayer : BaseLayer
    {
        private readonly ITileSource _tileSource;
        private readonly IDataFetchStrategy _fetchStrategy;
        private readonly IRenderFetchStrategy _renderStrategy;
        private readonly MemoryCache<Feature> _cache = new MemoryCache<Feature>();

        public TileLayer(ITileSource tileSource, IDataFetchStrategy fetchStrategy = null, IRenderFetchStrategy renderStrategy = null)
        {
            _tileSource = tileSource;
            _fetchStrategy = fetchStrategy ?? new MinimalDataFetchStrategy();
            _renderStrategy = renderStrategy ?? new RenderFetchStrategy();
            Name = tileSource.Name;
        }

        public override BoundingBox Envelope => _tileSource.Schema.Extent.ToBoundingBox();

        public override IReadOnlyList<double> Resolutions => _tileSource.Schema.Resolutions.Values
            .Select(resolution => resolution.UnitsPerPixel)
            .OrderByDescending(unitsPerPixel => unitsPerPixel)
            .ToList();

        public override IEnumerable<IFeature> GetFeaturesInView(BoundingBox extent, double resolution)
        {
            return _renderStrategy.Get(extent, resolution, _tileSource.Schema, _cache);
        }

        /// <summary>
        /// Asks the tile source for each tile the view needs that is not cached yet.
        /// </summary>
        public override void RefreshData(BoundingBox extent, double resolution, ChangeType changeType)
        {
            var schema = _tileSource.Schema;
            var levelId = BruTile.Utilities.GetNearestLevel(schema.Resolutions, resolution);
            var added = false;
            foreach (var info in _fetchStrategy.Get(schema, extent.ToExtent(), levelId))
            {
                if (_cache.Find(info.Index) != null)
                {
                    continue;
                }

                var data = _tileSource.GetTile(info);
                if (data != null)
                {
                    _cache.Add(info.Index, new Feature { Geometry = new Raster(new MemoryStream(data), info.Extent.ToBoundingBox()) });
                    added = true;
                }
            }

            if (added)
            {
                OnDataChanged(new DataChangedEventArgs());
            }
        }
    }

    /// <summary>
    /// Keeps the latest features of a moving marker. This stand-in does not animate: a new
    /// position shows at once, with one AnimatedPositionChanged.
    /// </summary>
    public class AnimatedFeatures
    {
        private List<IFeature> _features = new List<IFeature>();

        public AnimatedFeatures(int updateInterval)
        {
        }

        /// <summary>
        /// The field that tells which earlier feature a new one moves on from.
        /// </summary>
        public string IdField { get; set; }

        public EasingFunction Function { get; set; }

        public event EventHandler AnimatedPositionChanged;

        public void AddFeatures(IEnumerable<IFeature> features)
        {
            _features = features.ToList();
            AnimatedPositionChanged?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerable<IFeature> GetFeatures()
        {
            return _features;
        }
    }

    public class LayerCollection : IEnumerable<ILayer>
    {
        private readonly List<ILayer> _layers = new List<ILayer>();

        public int Count => _layers.Count;

        public ILayer this[int index] => _layers[index];

        public void Add(ILayer layer)
        {
            lock (_layers)
            {
                _layers.Add(layer);
            }
        }

        public bool Remove(ILayer layer)
        {
            lock (_layers)
            {
                return _layers.Remove(layer);
            }
        }

        public IEnumerable<ILayer> FindLayer(string name)
        {
            lock (_layers)
            {
                return _layers.Where(layer => layer.Name == name).ToList();
            }
        }

        public IEnumerator<ILayer> GetEnumerator()
        {
            lock (_layers)
            {
                return _layers.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
