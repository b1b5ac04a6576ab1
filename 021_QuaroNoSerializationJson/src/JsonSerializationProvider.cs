/*
 * Reads and writes JSON with Newtonsoft.Json behind ISerializationProvider, embedding type names
 * so polymorphic objects round-trip. The constructor builds one settings object from the chosen
 * type-name mode and binder. Every Deserialize and Serialize call uses that object, and it also
 * becomes JsonConvert.DefaultSettings, so the provider constructed last decides the defaults.
 * Failures on either path surface as a plain Exception naming the type. GetLoggableString trims
 * payload text for logs.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace QuaroNo.Serialization.Json
{
    public class JsonSerializationProvider : ISerializationProvider
    {
        public const string CONTENT_TYPE = "application/json";
        public string ContentType => CONTENT_TYPE;

        private readonly JsonSerializerSettings _settings;

        public JsonSerializationProvider() : this(false, null)
        {
        }

        /// <summary>
        /// Each provider reads and writes with its own settings. They also stay the process-wide
        /// JSON.NET defaults, which other callers (stored preferences) write with.
        /// </summary>
        public JsonSerializationProvider(bool onlyWhiteList, ISerializationBinder binder)
        {
            // Without a binder, a fresh DefaultSerializationBinder is used. TypeNameHandling.All
            // writes a $type on every object, while Auto writes one only where the runtime type
            // differs from the declared one.
            if (binder == null)
            {
                _settings = new JsonSerializerSettings
                {
                    TypeNameHandling = onlyWhiteList ? TypeNameHandling.All : TypeNameHandling.Auto,
                    // Set explicitly, so the binder of another provider in the defaults is not used.
                    SerializationBinder = new DefaultSerializationBinder(),
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                };
                JsonConvert.DefaultSettings = () => _settings;

                // Returning here keeps the binder branch below from overwriting these settings.
                return;
            }

            _settings = new JsonSerializerSettings
            {
                TypeNameHandling = onlyWhiteList ? TypeNameHandling.All : TypeNameHandling.Auto,
                SerializationBinder = binder,
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            };
            JsonConvert.DefaultSettings = () => _settings;
        }

        public T Deserialize<T>(Stream inputStream)
        {
            return (T)Deserialize(inputStream, typeof(T));
        }

        public object Deserialize(Stream inputStream, Type targetType)
        {
            // Starts empty so the catch block can still encode whatever was read, or an empty body
            // if ReadToEnd itself failed.
            var responseContentBody = string.Empty;
            // Disposing the reader also closes the caller's inputStream.
            using (var reader = new StreamReader(inputStream, Encoding.UTF8))
            {
                try
                {
                    responseContentBody = reader.ReadToEnd();

                    return JsonConvert.DeserializeObject(responseContentBody, targetType, _settings);
                }
                catch
                {
                    // The body is Base64-encoded so arbitrary text, including line breaks or
                    // control characters, survives intact inside the message.
                    var responseContentBodyBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(responseContentBody));
                    throw new Exception("Could not deserialize inputStream to object type " + targetType.FullName + ": " + responseContentBodyBase64);
                }
            }
        }

        public void Serialize<T>(Stream destinationStream, T input)
        {
            try
            {
                // Serializes to a string first, so nothing reaches the stream when serialization
                // fails.
                var output = JsonConvert.SerializeObject(input, _settings);

                // Disposing the writer also closes destinationStream, so callers cannot write to
                // it afterwards.
                using (var writer = new StreamWriter(destinationStream, Encoding.UTF8))
                {
                    writer.Write(output);
                    writer.Flush();
                }
            }
            catch
            {
                throw new Exception("Could not serialize destinationStream to object type " + input.GetType().FullName);
            }
        }

        public string GetLoggableString(byte[] contentBytes, int limitSize)
        {
            var stringContent = Encoding.UTF8.GetString(contentBytes);
            try
            {
                // With limitSize 10 and a 12-character string, 12 >= 7, so the first 7 characters
                // plus "..." give exactly 10. A zero or negative limit leaves the text untouched.
                // Limits of 1 or 2 make Substring throw, and the catch returns the full text.
                if (limitSize > 0 && stringContent.Length >= limitSize - 3)
                {
                    stringContent = stringContent.Substring(0, Math.Min(limitSize - 3, stringContent.Length)) + "...";
                }
            }
            catch
            {
                //traitement avort 
            }

            return stringContent;
        }
    }
}
