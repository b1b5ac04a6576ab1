/*
 * Maps a panel record from JSON, matching each property to the snake_case key named in its
 * JsonProperty attribute; every value is stored as received, with no conversion or checks.
 */
using Newtonsoft.Json;
using System;

namespace MobileApp.Model
{
    public class Panel
    {
        [JsonProperty("panel_id")]
        public string PanelId { get; set; }
        /// <summary>
        /// Being JsonIgnore, PanelName is neither read from nor written to JSON and stays null
        /// unless code sets it.
        /// </summary>
        [JsonIgnore]
        public string PanelName { get; set; }
        [JsonProperty("pult")]
        public string Pult { get; set; }
        [JsonProperty("use_cameras")]
        public bool IsUseCameras { get; set; }
        [JsonProperty("alarm_type")]
        public string AlarmType { get; set; }
        [JsonProperty("master")]
        public string Master { get; set; }
        [JsonProperty("installer")]
        public string Installer { get; set; }
        [JsonProperty("shutoff")]
        public string Shutoff { get; set; }
        /// <summary>
        /// Nullable, so a JSON null here deserializes to null instead of causing a conversion
        /// error.
        /// </summary>
        [JsonProperty("last_test")]
        public DateTime? LastTest { get; set; }
        [JsonProperty("latitude")]
        public double? Latitude { get; set; }
        /// <summary>
        /// The key must keep the spelling "longtitude" to match incoming JSON; renaming the key
        /// would leave this property null.
        /// </summary>
        [JsonProperty("longtitude")]
        public double? Longtitude { get; set; }
        [JsonProperty("remarks")]
        public string Remarks { get; set; }
        [JsonProperty("additional_info")]
        public string AdditionalInfo { get; set; }
        [JsonProperty("replaces")]
        public string Replaces { get; set; }
        [JsonProperty("remind_of_replaces")]
        public string RemindOfReplaces { get; set; }
        [JsonProperty("working_engineer")]
        public string WorkingEngineer { get; set; }
        [JsonProperty("contract_rent")]
        public string ContractRent { get; set; }
    }
}
