/*
 * Detail of one payment file by hashed id: its signatures, validation entries and subsets, plus a
 * flag saying whether subset transaction info is available.
 */
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models
{
    public class PaymentFileDetailModel
    {
        public string HashedId { get; set; }
        public bool IsSubsetTransactionsInfoAvailable { get; set; }
        public List<PaymentFileSignatureModel> Signatures { get; set; }
        public List<PaymentFileValidationModel> Validations { get; set; }
        public List<PaymentFileSubsetModel> Subsets { get; set; }
    }
}
