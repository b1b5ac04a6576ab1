/*
 * Notification record with a type code and a message; the linked element id and the send date are
 * nullable, so they stay null when the JSON omits them or sends null.
 */
namespace MobileApp.DataObjects.App
{
    using Newtonsoft.Json;
    using System;

    public class Notification
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nt")]
        public int NotificationType { get; set; }

        [JsonProperty("lei")]
        public int? LinkedElementId { get; set; }

        [JsonProperty("m")]
        public string Message { get; set; }

        [JsonProperty("sd")]
        public DateTime? SendDate { get; set; }
    }
}
