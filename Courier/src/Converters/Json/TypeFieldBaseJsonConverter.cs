using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Courier.Converters.Json
{
    /// <summary>
    /// Reads objects declared as TBase into the subclass their "type" field names. A name matches
    /// a subclass of TBase in TBase's assembly by its class name, with or without its suffix
    /// (Input, Component, Condition), ignoring case; an unknown name gives a plain TBase. When a
    /// factory is given, its converter for the resolved type is used for that object's members.
    /// </summary>
    public class TypeFieldBaseJsonConverter<TBase> : JsonConverter
        where TBase : class
    {
        private const string TypePropertyName = "type";
        private static readonly string[] Suffixes = { "Input", "Component", "Condition" };

        private readonly Func<Type, JsonConverter> _memberConverterFactory;

        public TypeFieldBaseJsonConverter(Func<Type, JsonConverter> memberConverterFactory)
        {
            _memberConverterFactory = memberConverterFactory;
        }

        public override bool CanConvert(Type objectType) => objectType == typeof(TBase);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var jObject = JObject.Load(reader);
            var type = ResolveType(jObject.GetValue(TypePropertyName, StringComparison.OrdinalIgnoreCase)?.ToString());
            var memberConverter = _memberConverterFactory?.Invoke(type);
            var objectSerializer = memberConverter == null ? serializer : CopyWith(serializer, memberConverter);
            var result = Activator.CreateInstance(type);
            using (var objectReader = jObject.CreateReader())
            {
                objectSerializer.Populate(objectReader, result);
            }

            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null || value.GetType() == typeof(TBase))
            {
                // A plain TBase would come back to this converter; it is written without it.
                JToken.FromObject(value ?? new object(), JsonSerializer.CreateDefault()).WriteTo(writer);
                return;
            }

            serializer.Serialize(writer, value);
        }

        private static Type ResolveType(string typeName)
        {
            if (string.IsNullOrWhiteSpace(typeName))
            {
                return typeof(TBase);
            }

            return typeof(TBase).Assembly.GetTypes()
                       .Where(type => typeof(TBase).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition)
                       .FirstOrDefault(type => Names(type.Name).Any(name => string.Equals(name, typeName, StringComparison.OrdinalIgnoreCase)))
                   ?? typeof(TBase);
        }

        private static string[] Names(string typeName) =>
            Suffixes
                .Where(suffix => typeName.Length > suffix.Length && typeName.EndsWith(suffix, StringComparison.Ordinal))
                .Select(suffix => typeName.Substring(0, typeName.Length - suffix.Length))
                .Prepend(typeName)
                .ToArray();

        private static JsonSerializer CopyWith(JsonSerializer serializer, JsonConverter converter)
        {
            var copy = new JsonSerializer
            {
                ContractResolver = serializer.ContractResolver,
                Culture = serializer.Culture,
                DateFormatHandling = serializer.DateFormatHandling,
                DateParseHandling = serializer.DateParseHandling,
                DateTimeZoneHandling = serializer.DateTimeZoneHandling,
                FloatParseHandling = serializer.FloatParseHandling,
                MissingMemberHandling = serializer.MissingMemberHandling,
                NullValueHandling = serializer.NullValueHandling,
                ObjectCreationHandling = serializer.ObjectCreationHandling,
                TypeNameHandling = serializer.TypeNameHandling
            };
            // A member converter of an enclosing object gives way to the one for this object.
            foreach (var existing in serializer.Converters.Where(existing => existing.GetType() != converter.GetType()))
            {
                copy.Converters.Add(existing);
            }

            copy.Converters.Add(converter);
            return copy;
        }
    }
}
