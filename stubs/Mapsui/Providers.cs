// Stand-in for Mapsui.Providers: features (a geometry plus named fields) and the in-memory
// provider that holds a layer's features.
using System.Collections.Generic;
using System.Linq;
using Mapsui.Geometries;

namespace Mapsui.Providers
{
    public interface IFeature
    {
        IGeometry Geometry { get; set; }

        /// <summary>
        /// A named field; null when it was never set.
        /// </summary>
        object this[string key] { get; set; }

        IEnumerable<string> Fields { get; }
    }

    public class Feature : IFeature
    {
        private readonly Dictionary<string, object> _fields = new Dictionary<string, object>();

        public Feature()
        {
        }

        /// <summary>
        /// A copy of the feature's geometry and fields.
        /// </summary>
        public Feature(IFeature feature)
        {
            Geometry = feature.Geometry;
            foreach (var field in feature.Fields)
            {
                _fields[field] = feature[field];
            }
        }

        public IGeometry Geometry { get; set; }

        public object this[string key]
        {
            get => _fields.TryGetValue(key, out var value) ? value : null;
            set => _fields[key] = value;
        }

        public IEnumerable<string> Fields => _fields.Keys;
    }

    public interface IProvider
    {
        /// <summary>
        /// The box around all features; null when there are none.
        /// </summary>
        BoundingBox GetExtents();

        IEnumerable<IFeature> GetFeaturesInView(BoundingBox box, double resolution);
    }

    public class MemoryProvider : IProvider
    {
        private List<IFeature> _features;

        public MemoryProvider()
            : this(Enumerable.Empty<IFeature>())
        {
        }

        public MemoryProvider(IEnumerable<IFeature> features)
        {
            _features = features.ToList();
        }

        public void ReplaceFeatures(IEnumerable<IFeature> features)
        {
            _features = features.ToList();
        }

        public BoundingBox GetExtents()
        {
            return _features
                .Where(feature => feature.Geometry != null)
                .Select(feature => feature.Geometry.GetBoundingBox())
                .Aggregate((BoundingBox)null, (joined, box) => box.Join(joined));
        }

        public IEnumerable<IFeature> GetFeaturesInView(BoundingBox box, double resolution)
        {
            return _features
                .Where(feature => feature.Geometry != null && feature.Geometry.GetBoundingBox().Intersects(box))
                .ToList();
        }
    }
}
