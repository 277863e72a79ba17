/*
 * A mutable pair of float coordinates; a signature answer is stored as an array of these points.
 */
namespace QualaDor.Reporter.Plugins.MultiMedia.Domain
{
    public class PointFR
    {
        public float X { get; set; }
        public float Y { get; set; }

        public PointFR(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
