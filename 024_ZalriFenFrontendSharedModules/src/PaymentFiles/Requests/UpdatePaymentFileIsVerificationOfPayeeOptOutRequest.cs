/*
 * Request that sets the verification-of-payee opt-out flag, as a boolean, on the payment file
 * named by its hashed identifier.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests
{
    public class UpdatePaymentFileIsVerificationOfPayeeOptOutRequest : RequestBase
    {
        public string HashedIdPaymentFile { get; set; }
        public bool IsVerificationOfPayeeOptOut { get; set; }
    }
}
