/*
 * Wraps a Mapsui Map. Layers are added and removed through the service, and three Navigate
 * overloads move the viewport through a navigator.
 */
using Courier.Models;
using Mapsui;
using Mapsui.Layers;
using System.Collections.Generic;

namespace Courier.Services.Map.Interfaces
{
    public interface IMapService
    {
        Mapsui.Map Map { get; }

        void AddLayer(ILayer layer);

        void RemoveLayer(ILayer layer);

        /// <summary>
        /// Targets a single coordinate, with paddingBottom reserved at the bottom of the view.
        /// </summary>
        void Navigate(IViewport viewport, INavigator navigator, Coordinates coordinates, double paddingBottom);

        void Navigate(IViewport viewport, INavigator navigator, IEnumerable<Coordinates> points);

        /// <summary>
        /// Same as the two-argument points overload, but with paddingBottom reserved at the bottom
        /// of the view.
        /// </summary>
        void Navigate(IViewport viewport, INavigator navigator, IEnumerable<Coordinates> points, double paddingBottom);
    }
}
