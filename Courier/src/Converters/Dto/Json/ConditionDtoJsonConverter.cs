/*
 * Json.NET converter for survey Condition DTOs. Every JsonConverter member is forwarded to one
 * TypeFieldBaseJsonConverter over the basic Condition type.
 */
using System;
using Courier.Converters.Json;
using Courier.Dto.Survey.Advanced;
using Courier.Dto.Survey.Advanced.Question;
using Courier.Dto.Survey.Basic;
using Courier.Dto.Survey.Basic.Condition;
using Courier.Dto.Survey.Basic.Condition.Advanced;
using Courier.Dto.Survey.Basic.Question;
using Newtonsoft.Json;

namespace Courier.Converters.Dto.Json
{
    public class ConditionDtoJsonConverter : JsonConverter
    {
        /// <summary>
        /// Condition is fully qualified to pick the basic Condition type among the imported
        /// namespaces. The lambda lets the generic converter create a
        /// ConditionValueDtoJsonConverter for whatever Type it passes in.
        /// </summary>
        private readonly TypeFieldBaseJsonConverter<Courier.Dto.Survey.Basic.Condition.Condition> _conditionConverter =
            new TypeFieldBaseJsonConverter<Courier.Dto.Survey.Basic.Condition.Condition>(type => new ConditionValueDtoJsonConverter(type));

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
            _conditionConverter.WriteJson(writer, value, serializer);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer) =>
            _conditionConverter.ReadJson(reader, objectType, existingValue, serializer);

        public override bool CanConvert(Type objectType) => _conditionConverter.CanConvert(objectType);
    }
}
