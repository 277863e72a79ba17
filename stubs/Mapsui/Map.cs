// Stand-in for Mapsui's Map, IViewport/Viewport and INavigator/Navigator: the map's layers and
// zoom levels, and the view onto it (centre and units per pixel) with its screen-to-world maths.
using System;
using System.Collections.Generic;
using System.Linq;
using Mapsui.Geometries;
using Mapsui.Layers;

namespace Mapsui
{
    public class Map
    {
        public LayerCollection Layers { get; } = new LayerCollection();

        /// <summary>
        /// The zoom levels of the first layer that has them, coarsest first.
        /// </summary>
        public IReadOnlyList<double> Resolutions =>
            Layers.Select(layer => layer.Resolutions).FirstOrDefault(resolutions => resolutions.Count > 0)
            ?? Array.Empty<double>();
    }

    public interface IViewport
    {
        double Width { get; }

        double Height { get; }

        /// <summary>
        /// World units per screen pixel.
        /// </summary>
        double Resolution { get; }

        void SetCenter(Point center);

        void SetResolution(double resolution);

        /// <summary>
        /// Screen pixels (y down) to world units (y up).
        /// </summary>
        Point ScreenToWorld(Point screenPosition);
    }

    public class Viewport : IViewport
    {
        public Point Center { get; private set; } = new Point(0, 0);

        public double Resolution { get; private set; } = 1;

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// The part of the world on screen.
        /// </summary>
        public BoundingBox Extent => new BoundingBox(
            Center.X - Width * Resolution / 2, Center.Y - Height * Resolution / 2,
            Center.X + Width * Resolution / 2, Center.Y + Height * Resolution / 2);

        public void SetCenter(Point center)
        {
            Center = new Point(center.X, center.Y);
        }

        public void SetResolution(double resolution)
        {
            Resolution = resolution;
        }

        public Point ScreenToWorld(Point screenPosition)
        {
            return new Point(
                Center.X + (screenPosition.X - Width / 2) * Resolution,
                Center.Y - (screenPosition.Y - Height / 2) * Resolution);
        }
    }

    public interface INavigator
    {
        void NavigateTo(Point center, double resolution);

        void ZoomTo(double resolution);
    }

    public class Navigator : INavigator
    {
        private readonly IViewport _viewport;

        public Navigator(IViewport viewport)
        {
            _viewport = viewport;
        }

        public event EventHandler Navigated;

        public void NavigateTo(Point center, double resolution)
        {
            _viewport.SetCenter(center);
            _viewport.SetResolution(resolution);
            Navigated?.Invoke(this, EventArgs.Empty);
        }

        public void ZoomTo(double resolution)
        {
            _viewport.SetResolution(resolution);
            Navigated?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum EasingFunction
    {
        SineEaseInOut
    }
}
