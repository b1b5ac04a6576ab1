/*
 * Response that returns payment files as one full list, plus five lists named for signing and
 * execution states, plus a message.
 */
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses
{
    public class GetPaymentFilesResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// None of these lists is initialised here, so each one stays null unless the sender fills
        /// it.
        /// </summary>
        public List<PaymentFileModel> PaymentFiles { get; set; }
        public List<PaymentFileModel> PaymentFilesToBeSignedByUser { get; set; }
        public List<PaymentFileModel> PaymentFilesToBeSignedByOthers { get; set; }
        public List<PaymentFileModel> PaymentFilesToExecute { get; set; }
        public List<PaymentFileModel> PaymentFilesInProgress { get; set; }
        public List<PaymentFileModel> PaymentFilesInError { get; set; }
        public MessageModel Message { get; set; }
    }
}
