/*
 * Transaction list for one subset, identified by the same hashed id as PaymentFileSubsetModel.
 */
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models
{
    public class PaymentFileSubsetDetailModel
    {
        public string HashedId { get; set; }
        public List<PaymentFileTransactionModel> Transactions { get; set; }
    }
}
