/*
 * Holds the outcome of checking a beneficiary: a hashed id, the verification status, a suggested
 * name, the account holder type, the check date and a URL with information on beneficiary
 * verification.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models
{
    public class BeneficiaryVerificationModel
    {
        public string HashedId { get; set; }
        public BeneficiaryVerificationStatus Status { get; set; }
        public string SuggestedName { get; set; }
        public BeneficiaryVerificationAccountHolderType VerificationAccountHolderType { get; set; }
        public DateTime VerificationDate { get; set; }
        public string UrlInfoVerificationOfBeneficiaries { get; set; }
    }
}
