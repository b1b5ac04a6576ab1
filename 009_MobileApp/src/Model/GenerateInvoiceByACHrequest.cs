namespace MobileApp.Model
{
    /// <summary>
    /// Puts invoice details, bank account data and transaction data in one request. Each nested
    /// object stays null unless assigned, and ParentUserId reads 0 when unset.
    /// </summary>
    public class GenerateInvoiceByACHRequest
    {
        /// <summary>
        /// Gets or Sets InvoiceDetails
        /// </summary>
        public InvoiceDetailsRequest InvoiceDetails { get; set; }

        /// <summary>
        /// Gets or Sets AchRequest
        /// </summary>
        public ACHRequest AchRequest { get; set; }

        /// <summary>
        /// Gets or Sets AchTransactionrequest
        /// </summary>
        public ACHTransactionData AchTransactionRequest { get; set; }

        /// <summary>
        /// Gets or sets LoggedInUserName
        /// </summary>
        public string LoggedInUserName { get; set; }

        /// <summary>
        /// Gets or sets IsSubUser
        /// </summary>
        public bool IsSubUser { get; set; }

        /// <summary>
        /// Gets or sets IsSplitPayment
        /// </summary>
        public bool IsSplitPayment { get; set; }

        /// <summary>
        /// Gets or sets ParentUserId
        /// </summary>
        public int ParentUserId { get; set; }

        
        /// <summary>
        /// Reads false when unset, as do IsSubUser and IsSplitPayment.
        /// </summary>
        public bool IsReviewGenerationEnable { get; set; }
    }
}
