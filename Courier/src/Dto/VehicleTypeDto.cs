using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto
{
    /// <summary>
    /// The vehicle a tour is planned for.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum VehicleTypeDto
    {
        Car,
        Bike,
        Truck,
        SmallTruck
    }
}
