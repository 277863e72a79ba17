using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto
{
    /// <summary>
    /// What an assignment of a tour asks for.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TourTaskTypeDto
    {
        Pickup,
        Delivery,
        Pause,
        Recharge,
        Scan,
        Service
    }
}
