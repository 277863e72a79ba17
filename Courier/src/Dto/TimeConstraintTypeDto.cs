using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto
{
    /// <summary>
    /// How binding a delivery window is.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TimeConstraintTypeDto
    {
        Proposed,
        Contract,
        Communicated
    }
}
