using System;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Response
{
    /// <summary>
    /// Limits for the international transfer form; the execution date picked must lie between
    /// ExecutionDateMin and ExecutionDateMax.
    /// </summary>
    public class StartTransferInternationalResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Min day of execution date
        /// </summary>
        public DateTime ExecutionDateMin { get; set; }

        /// <summary>
        /// Max day of execution date
        /// </summary>
        public DateTime ExecutionDateMax { get; set; }

        /// <summary>
        /// Should the user be able to enter the beneficiary here? When false only lookup is allowed from beneficiary section.
        /// </summary>
        public bool IsCustomBeneficiaryEntryAllowed { get; set; }

        /// <summary>
        /// Message to show the user when opening the form.
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
