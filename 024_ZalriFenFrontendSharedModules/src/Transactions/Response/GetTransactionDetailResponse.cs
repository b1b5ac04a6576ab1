using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;
using ZalriFen.Frontend.Shared.Modules.Transfers.Models;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Response
{
    /// <summary>
    /// Detail of one transaction, with the SEPA data when the transfer can be reused.
    /// </summary>
    public class GetTransactionDetailResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Line details of transaction
        /// </summary>
        public List<TransactionDetailItemModel> Details { get; set; }

        /// <summary>
        /// When transaction is not SEPA, we can send this boolean
        /// </summary>
        public bool IsSepaTransferEnabled { get; set; }

        /// <summary>
        /// When Transaction is SEPA, we need to send over all transfer data that was put into transaction.
        /// </summary>
        public TransferSepaModel SepaTransferData { get; set; }

        /// <summary>
        /// When InstantPayment is false: Added for SEPA transactions, to instruct the client to check for beneficiary verification
        /// when for SEPA transactions
        /// </summary>
        public MessageModel Message { get; set; }

        /// <summary>
        /// Used to display information about the pin code on the screen.
        /// </summary>
        public MobilePkiPinInfoModel PinInfo { get; set; }

        /// <summary>
        /// Beneficiary verification, if applicable
        /// </summary>
        public BeneficiaryVerificationModel BeneficiaryVerificationInfo { get; set; }
        /// <summary>
        /// Null when the server does not say whether the transfer was an instant payment.
        /// </summary>
        public bool? IsInstantPayment { get; set; }
    }
}
