/*
 * Holds one element's start and end values as four strings (date and date-time for each end);
 * nothing here parses them or checks their format or order.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class DateItem
    {
        [JsonProperty("di_sd")]
        public string StartDate { get; set; }

        [JsonProperty("di_ed")]
        public string EndDate { get; set; }

        [JsonProperty("di_sdt")]
        public string StartDateTime { get; set; }

        [JsonProperty("di_edt")]
        public string EndDateTime { get; set; }
    }
}
