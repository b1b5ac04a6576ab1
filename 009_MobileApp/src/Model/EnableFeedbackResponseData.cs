/*
 * Three independent flags returned inside a feedback-settings reply; each one reads false until it
 * is set.
 */
namespace MobileApp.Model
{
    public class EnableFeedbackResponseData
    {
        public bool IsEnableInvoiceNumber { get; set; }

        public bool IsEnableFeedback { get; set; }

        public bool IsSyncing { get; set; }
    }
}
