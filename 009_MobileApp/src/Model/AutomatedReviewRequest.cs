/*
 * Four lower-case string fields; optinDelayTime is held as text rather than as a number.
 */
namespace MobileApp.Model
{
    public class AutomatedReviewRequest
    {
        public string automatedReviewRequest { get; set; }
        public string merchantAccountId { get; set; }
        public string merchantId { get; set; }
        public string optinDelayTime { get; set; }
    }
}
