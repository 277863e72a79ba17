using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto.Survey.Basic.Question
{
    /// <summary>
    /// Whether a date question asks for a date or a date with time.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DateTimeInputKind
    {
        Date,
        DateTime
    }
}
