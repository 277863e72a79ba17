/*
 * Json.NET converter that reads a value which may be a single object or an array into a List<T>.
 * CanConvert returns false, so it only takes effect when named in an attribute, as in
 * ContinueResponse. Writing is not supported.
 */
namespace Evrinor.Service.Refit.RestObjects
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class SingleValueArrayConverter<T> : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object result = new object();

            // A lone object becomes a one-item list and an array is deserialized normally into the
            // declared type; any other token, such as null, returns the plain object created
            // above.
            if (reader.TokenType == JsonToken.StartObject)
            {
                var item = (T)serializer.Deserialize(reader, typeof(T));
                result = new List<T> { item };
            }
            else if (reader.TokenType == JsonToken.StartArray)
            {
                result = serializer.Deserialize(reader, objectType);
            }

            return result;
        }

        public override bool CanConvert(Type objectType)
        {
            return false;
        }
    }
}
