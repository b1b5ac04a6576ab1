/*
 * Builds an HTTP request body by serializing an object to camel-cased JSON with Newtonsoft. The
 * body is sent as UTF-8 with the application/json media type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net.Http;
using System.Text;

namespace Application.Shared.Helpers
{
    public static class CommonHelpers
    {
        public static StringContent GenerateHttpContent(object content)
        {
            // A null object gives an empty plain-text body rather than the JSON literal null.
            if (content is null) return new StringContent(string.Empty);

            // Camel casing turns UserContactId into userContactId in the payload.
            var serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
            return new StringContent(JsonConvert.SerializeObject(content, serializerSettings), Encoding.UTF8, "application/json");
        }
    }
}
