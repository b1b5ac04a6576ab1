using System;
using Newtonsoft.Json;

namespace CYVETO.Api.PublicInterface.Attributes
{
    /// <summary>
    /// Reads a property declared as an interface or base type as the concrete type T; writes the
    /// value as it is.
    /// </summary>
    public class ConcreteConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType) => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<T>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
