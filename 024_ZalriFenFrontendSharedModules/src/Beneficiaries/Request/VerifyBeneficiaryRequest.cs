/*
 * Request carrying the name and account number of a beneficiary to verify.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request
{
    public class VerifyBeneficiaryRequest : RequestBase
    {
        public string Name { get; set; }
        public string BankAccountNumber { get; set; }
    }
}
