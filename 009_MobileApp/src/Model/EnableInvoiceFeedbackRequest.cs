/*
 * Request carrying two toggles plus user identifiers; the strings start null, ParentUserId starts
 * at 0, and each flag starts false.
 */
namespace MobileApp.Model
{
    public class EnableInvoiceFeedbackRequest
    {
        public bool IsEnableInvoiceNumber { get; set; }

        public bool IsEnableFeedback { get; set; }

        public string UserName { get; set; }

        public bool IsUpdate { get; set; }

        public string LoggedInUserName { get; set; }

        public int ParentUserId { get; set; }
    }
}
