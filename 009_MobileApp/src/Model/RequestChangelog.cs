using Newtonsoft.Json;
using System;

namespace MobileApp.Model
{
    /// <summary>
    /// Holds one change-history entry for a request: when it happened, who made it, a description,
    /// and the old and new values as text.
    /// </summary>
    public class RequestChangelog : BaseModel
    {
        [JsonProperty("action_time")]
        public DateTime ActionTime { get; set; }

        [JsonProperty("user_name")]
        public string UserName { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("old_value")]
        public string OldValue { get; set; }

        [JsonProperty("new_value")]
        public string NewValue { get; set; }
    }
}
