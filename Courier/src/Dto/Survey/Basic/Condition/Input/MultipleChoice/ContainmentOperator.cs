using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto.Survey.Basic.Condition.Input.MultipleChoice
{
    /// <summary>
    /// Whether the chosen options include an option.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ContainmentOperator
    {
        Contains,
        NotContains
    }
}
