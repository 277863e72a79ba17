/*
 * Json.NET converter for survey Component DTOs that forwards writing, reading and CanConvert
 * unchanged to one TypeFieldBaseJsonConverter over Component. All of the actual type handling
 * therefore lives in that generic converter.
 */
using System;
using Courier.Converters.Json;
using Courier.Dto.Survey.Advanced;
using Courier.Dto.Survey.Advanced.Question;
using Courier.Dto.Survey.Basic;
using Courier.Dto.Survey.Basic.Question;
using Newtonsoft.Json;

namespace Courier.Converters.Dto.Json
{
    public class ComponentDtoJsonConverter : JsonConverter
    {
        /// <summary>
        /// Constructed with null, whereas the condition converter passes a function that builds a
        /// converter for a given type. What null means is decided inside the generic converter.
        /// </summary>
        private readonly TypeFieldBaseJsonConverter<Component> _conditionConverter =
            new TypeFieldBaseJsonConverter<Component>(null);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
            _conditionConverter.WriteJson(writer, value, serializer);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer) =>
            _conditionConverter.ReadJson(reader, objectType, existingValue, serializer);

        public override bool CanConvert(Type objectType) => _conditionConverter.CanConvert(objectType);
    }
}
