/*
 * Request that sends a full recurring transfer model plus a hashed id string for beneficiary
 * verification.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;

namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Requests
{
    public class ValidateRecurringTransferRequest : RequestBase
    {
        public RecurringTransferModel RecurringTransfer { get; set; }
        public string BeneficiaryVerificationHashedId { get; set; }
    }
}
