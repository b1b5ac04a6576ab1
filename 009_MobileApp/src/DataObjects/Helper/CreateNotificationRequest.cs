/*
 * Request body for creating a notification: application id, author, message and body dictionaries,
 * email and SMS flags, category ids and an optional scheduled date.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MobileApp.DataObjects.Helper
{
    public class CreateNotificationRequest : RequestBase
    {
        /// <summary>
        /// The two dictionaries and the category list start empty, so callers can add entries
        /// without a null check.
        /// </summary>
        public CreateNotificationRequest()
        {
            Message = new Dictionary<string, string>();
            Body = new Dictionary<string, string>();
            NotificationCategoryIds = new List<int>();
        }

        [JsonProperty("maid")]
        public int MobileApplicationId { get; set; }

        [JsonProperty("a")]
        public string Author { get; set; }

        /// <summary>
        /// Message and Body are string to string maps, each serialized as a JSON object under "m"
        /// and "b".
        /// </summary>
        [JsonProperty("m")]
        public Dictionary<string, string> Message { get; set; }

        [JsonProperty("b")]
        public Dictionary<string, string> Body { get; set; }

        [JsonProperty("email")]
        public bool EmailEnabled { get; set; }

        [JsonProperty("sms")]
        public bool SmsEnabled { get; set; }

        [JsonProperty("ncid")]
        public List<int> NotificationCategoryIds { get; set; }

        /// <summary>
        /// Nullable, so a request built without a date carries null instead of a default DateTime.
        /// </summary>
        [JsonProperty("date")]
        public DateTime? ScheduledDate { get; set; }
    }
}
