/*
 * Request wrapping a SEPA transfer together with the beneficiary type and the hashed id of a
 * beneficiary verification.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;
using ZalriFen.Frontend.Shared.Modules.Transfers.Models;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Request
{
    public class CheckTransferSepaRequest : RequestBase
    {
        public TransferSepaModel Transfer { get; set; }

        public BeneficiaryType BeneficiaryType { get; set; }
        public string BeneficiaryVerificationHashedId { get; set; }
    }
}
