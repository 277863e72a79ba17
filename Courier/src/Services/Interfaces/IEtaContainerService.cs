/*
 * Draws a path inside the given rectangle by issuing commands to an IPathService.
 */
using System.Drawing;

namespace Courier.Services.Interfaces
{
    public interface IEtaContainerService
    {
        void DrawPath(IPathService pathService, RectangleF rect);
    }
}
