using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto.Survey.Basic.Condition.Input.Text
{
    /// <summary>
    /// Compares texts; Contained means the answer is part of the value.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TextOperator
    {
        Equal,
        NotEqual,
        Contains,
        NotContains,
        Contained,
        NotContained
    }
}
