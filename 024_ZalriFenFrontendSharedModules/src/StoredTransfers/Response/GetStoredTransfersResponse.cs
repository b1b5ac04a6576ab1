using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response
{
    /// <summary>
    /// Stored transfers split into four lists by state, plus the remaining daily limits per
    /// channel.
    /// </summary>
    public class GetStoredTransfersResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Signing required.
        /// </summary>
        public List<StoredTransferModel> TransfersToSign { get; set; }

        /// <summary>
        /// Outgoing payment orders without my signature.
        /// </summary>
        public List<StoredTransferModel> TransfersWaitingForSignature { get; set; }

        /// <summary>
        /// Awaiting execution.
        /// </summary>
        public List<StoredTransferModel> TransfersToExecute { get; set; }

        /// <summary>
        /// History.
        /// </summary>
        public List<StoredTransferModel> ProcessedTransfers { get; set; }

        /// <summary>
        /// Povoleny zostatok limitu na posledny den (x = 0) - online.
        /// </summary>
        public decimal DailyLimitRemainingOnline { get; set; }

        /// <summary>
        /// Povoleny zostatok limitu na posledny den (x = 0).
        /// </summary>
        public decimal DailyLimitRemainingMobileTrusted { get; set; }

        /// <summary>
        /// Povolena zostatok limitu na posledny den na netrusted.
        /// </summary>
        public decimal DailyLimitRemainingMobileNotTrusted { get; set; }

        /// <summary>
        /// Optional message for the user; the lists and limits are sent alongside it.
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
