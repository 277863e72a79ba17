using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto.Survey.Basic.Condition.Input.Drawing
{
    /// <summary>
    /// Whether a drawing was made.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DrawingOperator
    {
        Present,
        NotPresent
    }
}
