/*
 * Data object pairing an integer id with text content, under the JSON keys id and c.
 */
namespace MobileApp.DataObjects.App
{
    using Newtonsoft.Json;

    public class Message
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("c")]
        public string Content { get; set; }
    }
}
