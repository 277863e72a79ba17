/*
 * Traces the outline of a callout bubble: a rectangle with rounded corners and a small
 * downward-pointing triangle centred on its bottom edge. The outline is emitted as move, line and
 * quadratic-curve calls on a path service.
 */
using System;
using System.Drawing;
using Courier.Services.Interfaces;

namespace Courier.Services
{
    public class EtaContainerService : IEtaContainerService
    {
        private const int TriangleHeight = 6;
        private const int TriangleHalfWidth = 5;
        private const int CornerRadius = 4;

        private readonly float _curveControlPointMargin;

        public EtaContainerService()
        {
            // This is the offset of each corner's control point from both edges: (4 − √8) / 2 ≈
            // 0.59, half the distance from the corner to the midpoint of a radius-4 quarter arc.
            _curveControlPointMargin =
                (Convert.ToSingle(CornerRadius) - Convert.ToSingle(Math.Sqrt(Math.Pow(CornerRadius, 2) / 2))) / 2;
        }

        public void DrawPath(IPathService pathService, RectangleF rect)
        {
            pathService.MoveTo(rect.X, rect.Y + CornerRadius);
            pathService.QuadTo(rect.X + _curveControlPointMargin, rect.Y + _curveControlPointMargin, rect.X + CornerRadius, rect.Y);
            pathService.LineTo(rect.Width - CornerRadius, rect.Y);
            pathService.QuadTo(rect.Width - _curveControlPointMargin, rect.Y + _curveControlPointMargin, rect.Width, rect.Y + CornerRadius);
            pathService.LineTo(rect.Width, rect.Height - TriangleHeight - CornerRadius);
            pathService.QuadTo(rect.Width - _curveControlPointMargin, rect.Height - TriangleHeight - _curveControlPointMargin, rect.Width - CornerRadius, rect.Height - TriangleHeight);
            var midPoint = rect.Width / 2;
            pathService.LineTo(midPoint + TriangleHalfWidth, rect.Height - TriangleHeight);
            pathService.LineTo(midPoint, rect.Height);
            pathService.LineTo(midPoint - TriangleHalfWidth, rect.Height - TriangleHeight);
            pathService.LineTo(rect.X + CornerRadius, rect.Height - TriangleHeight);
            pathService.QuadTo(rect.X + _curveControlPointMargin, rect.Height - TriangleHeight - _curveControlPointMargin, rect.X, rect.Height - TriangleHeight - CornerRadius);
            pathService.Close();
        }
    }
}
