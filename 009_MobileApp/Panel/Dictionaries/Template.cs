using Newtonsoft.Json;

namespace MobileApp.Dictionaries
{
    /// <summary>
    /// A problem (group type 1) or work-done (group type 2) text a request's items are chosen from.
    /// </summary>
    public class Template
    {
        [JsonProperty("template_id")]
        public int TemplateId { get; set; }

        [JsonProperty("group_type_id")]
        public int GroupTypeId { get; set; }

        [JsonProperty("group_name")]
        public string GroupName { get; set; }

        [JsonProperty("template_text")]
        public string TemplateText { get; set; }
    }
}
