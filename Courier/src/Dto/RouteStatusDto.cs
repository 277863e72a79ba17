using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto
{
    /// <summary>
    /// A tour's status as the server names it.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RouteStatusDto
    {
        Available,
        InProgress,
        Done
    }
}
