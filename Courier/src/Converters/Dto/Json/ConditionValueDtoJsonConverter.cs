/*
 * Turns a JSON condition value into a `Constant<T>` or an `InputReference`, and the condition type
 * passed to the constructor decides how string tokens are read. `ReadJson` loads the whole token
 * and hands it to `ToValue`. `ToValue` unwraps nested objects through their "value" property until
 * it reaches a primitive, then maps that token's JSON type to a constant of the matching CLR type.
 */
using System;
using System.Xml;
using Courier.Dto.Survey.Basic.Condition.Advanced;
using Courier.Dto.Survey.Basic.Condition.Input;
using Courier.Dto.Survey.Basic.Condition.Input.Text;
using Courier.Dto.Survey.Basic.Condition.Input.Value;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Courier.Converters.Dto.Json
{
    public class ConditionValueDtoJsonConverter : JsonConverter
    {
        private const string TypePropertyName = "type";
        private const string ValuePropertyName = "value";

        /// <summary>
        /// Only `TextCondition`, `BarcodeCondition` and `DurationCondition` give string tokens a
        /// result; any other type makes a string token read as null.
        /// </summary>
        private readonly Type _conditionType;

        public ConditionValueDtoJsonConverter(Type conditionType)
        {
            _conditionType = conditionType;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                // `JToken.Load` reads the reader's entire current value, nested objects included,
                // so `ToValue` can walk it as one tree.
                return ToValue(JToken.Load(reader));
            }
            catch (JsonException)
            {
                // Only `JsonException` is mapped to null, so the `ArgumentException` for a missing
                // "value" property still propagates to the caller.
                return null;
            }
        }

        public override bool CanConvert(Type objectType) =>
            objectType == typeof(Courier.Dto.Survey.Basic.Condition.Input.Value.Value);

        private object ToValue(JToken jToken)
        {
            // Each pass strips one object layer, so {"value":{"value":3}} runs twice and then
            // returns `Constant<double>` 3.0.
            while (true)
            {
                switch (jToken.Type)
                {
                    case JTokenType.Object:
                        // The "type" check is case-sensitive, and the matching object is
                        // serialized back to text and deserialized whole.
                        if ((string)jToken[TypePropertyName] == "InputReference")
                        {
                            return JsonConvert.DeserializeObject<InputReference>(jToken.ToString());
                        }

                        jToken = jToken[ValuePropertyName] ??
                                 throw new ArgumentException("\"value\" property is not found.", nameof(jToken));
                        break;
                    // Integer tokens are read as double, the same as float tokens.
                    case JTokenType.Integer:
                    case JTokenType.Float:
                        return CreateConstant<double>(jToken);
                    case JTokenType.Boolean:
                        return CreateConstant<bool>(jToken);
                    case JTokenType.Date:
                        return CreateConstant<DateTimeOffset>(jToken);
                    case JTokenType.String:
                        if ((_conditionType == typeof(TextCondition)) ||
                            (_conditionType == typeof(BarcodeCondition)))
                        {
                            return CreateConstant<string>(jToken);
                        }
                        if (_conditionType == typeof(DurationCondition))
                        {
                            // String is parsed as an ISO 8601 duration, e.g. "PT1H30M" becomes 1
                            // hour 30 minutes.
                            return new Constant<TimeSpan>
                            {
                                Value = XmlConvert.ToTimeSpan(jToken.ToString())
                            };
                        }

                        return null;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// `ToObject` converts the token to `TValue`, e.g. integer token 5 with `TValue` double
        /// gives 5.0.
        /// </summary>
        private static Constant<TValue> CreateConstant<TValue>(JToken jToken) =>
            new Constant<TValue>
            {
                Value = jToken.ToObject<TValue>()
            };
    }
}
