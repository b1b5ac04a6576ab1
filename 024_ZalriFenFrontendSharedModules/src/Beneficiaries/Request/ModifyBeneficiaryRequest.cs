/*
 * Request carrying a beneficiary to store, a CheckForEquality flag and the hashed id of a
 * beneficiary verification.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request
{
    public class ModifyBeneficiaryRequest : RequestBase
    {
        public BeneficiaryModel Beneficiary { get; set; }

        public bool CheckForEquality { get; set; }

        public string BeneficiaryVerificationHashedId { get; set; }
    }
}
