/*
 * Named notification category with an id and a flag, under JSON key p, marking it as a private
 * category.
 */
namespace MobileApp.DataObjects.App
{
    using Newtonsoft.Json;

    public class NotificationCategory
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("n")]
        public string Name { get; set; }

        [JsonProperty("p")]
        public bool IsPrivateCategory { get; set; }
    }
}
