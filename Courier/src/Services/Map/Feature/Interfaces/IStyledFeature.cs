/*
 * A Mapsui feature that carries its own style for rendering.
 */
using Mapsui.Providers;
using Mapsui.Styles;

namespace Courier.Services.Map.Feature.Interfaces
{
    public interface IStyledFeature : IFeature
    {
        IStyle Style { get; }
    }
}
