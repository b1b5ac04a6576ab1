/*
 * Json.NET read-side converters that let interface-typed properties be filled with concrete
 * classes, plus one that accepts a lone value where a list is expected. The list converter fills a
 * List of the concrete type and recasts it to the interface list. The single-type converter only
 * constructs the instance that Json.NET then populates. Only reading is supported, and CanConvert
 * is not consulted when a converter is applied through a JsonConverter attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MobileApp.Models.Deserialization
{
    public class ConcreteListTypeConverter<TConcrete, TInterface> : JsonConverter where TConcrete : TInterface, new()
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Handle null item reads
            if (reader.TokenType == JsonToken.Null)
            {
                // A JSON null leaves the property null rather than an empty list.
                return null;
            }

            var items = new List<TConcrete>();

            // Populate reads the array into the list, creating each element as TConcrete through
            // its parameterless constructor, which the new() constraint guarantees.
            serializer.Populate(reader, items);
            
            // List<T> is invariant, so a List<TConcrete> could not be assigned to a
            // List<TInterface> property; Cast plus ToList builds a new list of the declared type.
            return items.Cast<TInterface>().ToList();
        }

        public override bool CanConvert(Type objectType)
        {
            throw new NotImplementedException();
        }
    }

    public class ConcreteTypeConverter<TConcrete> : CustomCreationConverter<TConcrete> where TConcrete : new()
    {
        public override TConcrete Create(Type objectType)
        {
            // CustomCreationConverter populates this fresh instance from the JSON object's
            // properties after Create returns.
            return new TConcrete();
        }
    }

    /// <summary>
    /// Workaround for wrong backend marshalling of IList values for match questions, we expect list here, but JsonObject is sometimes send
    /// </summary>
    /// <typeparam name="T">Expected type of array objects</typeparam>
    public class JsonSingleValueArrayConverter<T> : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object ret = null; 

            if(reader.TokenType == JsonToken.String)
            {
                // A bare string always becomes a one-item List<string>, whatever T is.
                var x = (string)serializer.Deserialize(reader);
                ret = new List<string> { x };
            }
            else if(reader.TokenType == JsonToken.StartObject)
            {
                // An object such as {"a":1} is read as one T and wrapped into a one-item List<T>.
                var x = (T)serializer.Deserialize(reader, typeof(T));
                ret = new List<T> { x };
            }
            else if(reader.TokenType == JsonToken.StartArray)
            {
                // A real array is deserialized normally as the property's declared type.
                ret = serializer.Deserialize(reader, objectType);
            }

            // Any other token, such as null or a number, yields null.
            return ret;
        }

        public override bool CanConvert(Type objectType)
        {
            // Returning false keeps the converter from being chosen when it is registered
            // globally, so it only takes effect through an attribute.
            return false;
        }
    }
}
