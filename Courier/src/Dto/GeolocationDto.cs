/*
 * Bare latitude and longitude pair, without timestamp or course.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class GeolocationDto
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
