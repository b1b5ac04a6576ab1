using Newtonsoft.Json;

namespace MobileApp.Model
{
    /// <summary>
    /// Holds one responsible person for a group.
    /// </summary>
    public class Responsible
    {
        [JsonProperty("group")]
        public int Group { get; set; }

        [JsonProperty("num")]
        public int Num { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonIgnore]
        public string NameDescription =>
            Name + (!string.IsNullOrEmpty(Description) ? " (" + Description + ")" : string.Empty);
    }
}
