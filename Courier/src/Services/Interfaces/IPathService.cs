/*
 * Path-building commands taking float coordinates: move, quadratic curve, line, and close.
 */
namespace Courier.Services.Interfaces
{
    public interface IPathService
    {
        void MoveTo(float x, float y);

        void QuadTo(float x1, float y1, float x2, float y2);

        void LineTo(float x, float y);

        void Close();
    }
}
