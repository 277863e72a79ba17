using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto.Survey.Basic.Condition.List
{
    /// <summary>
    /// Whether all or any of the listed conditions must hold.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ListOperator
    {
        All,
        Any
    }
}
