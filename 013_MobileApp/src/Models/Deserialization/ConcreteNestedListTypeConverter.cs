/*
 * A Newtonsoft.Json converter used only for reading. It deserializes a list of lists of a concrete
 * type and returns it as List<List<TInterface>>. Because CanConvert and WriteJson throw, it can
 * only be used where the serializer never calls them, such as when it is attached directly to a
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace MobileApp.Models.Deserialization
{
    public class ConcreteNestedListTypeConverter<TConcrete, TInterface> : JsonConverter where TConcrete : TInterface, new()
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var deserialized =
                (List<List<TConcrete>>) serializer.Deserialize(reader, typeof(List<List<TConcrete>>)) ??
                throw new JsonSerializationException("No object created.");

            // Each inner list is rebuilt with TInterface as its element type. A JSON null was
            // already returned as null above rather than as an empty list.
            return deserialized.Select(list => list.Cast<TInterface>().ToList()).ToList();
        }

        public override bool CanConvert(Type objectType)
        {
            throw new NotSupportedException();
        }
    }
}
