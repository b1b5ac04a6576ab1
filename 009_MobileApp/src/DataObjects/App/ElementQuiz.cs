/*
 * Quiz element holding four flags: whether it is triggered by GPS or manually, whether answers may
 * be changed, and whether the quiz can restart.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementQuiz : ElementBase
    {
        [JsonProperty("qe_tgps")]
        public bool TriggeredByGps { get; set; }

        [JsonProperty("qe_tman")]
        public bool TriggeredManually { get; set; }

        [JsonProperty("qe_change")]
        public bool ChangeAnswerAllowed { get; set; }

        [JsonProperty("qe_res")]
        public bool CanRestart { get; set; }
    }
}
