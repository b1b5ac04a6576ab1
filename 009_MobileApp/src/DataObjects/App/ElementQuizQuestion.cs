/*
 * Quiz question that adds three integers, CorrectAnswerElement, AnswerViewAutoClose and
 * OpenTriggerAgain; each reads as 0 when its key is missing.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementQuizQuestion : ElementBase
    {
        [JsonProperty("qq_cal")]
        public int CorrectAnswerElement { get; set; }

        [JsonProperty("qq_auto")]
        public int AnswerViewAutoClose { get; set; }

        [JsonProperty("qq_trig")]
        public int OpenTriggerAgain { get; set; }
    }
}
