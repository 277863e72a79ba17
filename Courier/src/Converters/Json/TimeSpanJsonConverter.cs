/*
 * Lets Json.NET read and write TimeSpan and nullable TimeSpan values: writing uses ISO 8601
 * duration text, while reading accepts that text, the constant format, or a number of seconds.
 */
using System;
using System.Globalization;
using System.Xml;
using Newtonsoft.Json;

namespace Courier.Converters.Json
{
    /// <summary>
    /// Reads and writes time spans as ISO 8601 durations, e.g. "PT1H30M". It also reads the
    /// constant format ("01:30:00") and a number of seconds.
    /// </summary>
    public class TimeSpanJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) =>
            objectType == typeof(TimeSpan) || objectType == typeof(TimeSpan?);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Null:
                    // Null gives null for TimeSpan? but zero for a plain TimeSpan, so a JSON null
                    // does not throw for either.
                    return objectType == typeof(TimeSpan?) ? null : (object)TimeSpan.Zero;
                case JsonToken.Integer:
                case JsonToken.Float:
                    // Numbers count seconds, e.g. 90 gives 1 minute 30 seconds.
                    return TimeSpan.FromSeconds(Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
                case JsonToken.String:
                    var text = ((string)reader.Value).Trim();
                    // A leading P or -P selects the ISO parser ("PT1H30M"); any other text goes to
                    // TimeSpan.Parse, e.g. "01:30:00"; text the chosen parser rejects throws.
                    return text.StartsWith("P", StringComparison.Ordinal) || text.StartsWith("-P", StringComparison.Ordinal)
                        ? XmlConvert.ToTimeSpan(text)
                        : TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                default:
                    throw new JsonSerializationException($"Unexpected token {reader.TokenType} for a time span.");
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is TimeSpan timeSpan)
            {
                writer.WriteValue(XmlConvert.ToString(timeSpan));
            }
            else
            {
                writer.WriteNull();
            }
        }
    }
}
