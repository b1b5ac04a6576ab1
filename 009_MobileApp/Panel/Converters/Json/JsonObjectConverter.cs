using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;

namespace MobileApp.Converters.Json
{
    /// <summary>
    /// Reads a nested object the server sends as an object, as a one-element array (the first
    /// element is taken) or as a string holding that JSON.
    /// </summary>
    public class JsonObjectConverter<T> : JsonConverter where T : class
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(T);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JsonValue.Read(reader);
            if (token is JArray array)
                token = array.Count > 0 ? array[0] : null;
            return token == null || token.Type == JTokenType.Null ? null : token.ToObject<T>(serializer);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JToken.FromObject(value, JsonSerializer.CreateDefault()).WriteTo(writer);
        }
    }

    /// <summary>
    /// Reads a nested list the server sends as an array, as a single object or as a string holding
    /// that JSON.
    /// </summary>
    public class JsonListObjectConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(ObservableCollection<T>);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JsonValue.Read(reader);
            if (token == null || token.Type == JTokenType.Null)
                return null;
            return token is JArray array ? array.ToObject<ObservableCollection<T>>(serializer) : new ObservableCollection<T> { token.ToObject<T>(serializer) };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JToken.FromObject(value, JsonSerializer.CreateDefault()).WriteTo(writer);
        }
    }

    internal static class JsonValue
    {
        /// <summary>
        /// The value at the reader, with a string that holds JSON parsed; an empty string reads as null.
        /// </summary>
        internal static JToken Read(JsonReader reader)
        {
            var token = JToken.Load(reader);
            if (token.Type != JTokenType.String)
                return token;
            var text = (string)token;
            return string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
        }
    }
}
