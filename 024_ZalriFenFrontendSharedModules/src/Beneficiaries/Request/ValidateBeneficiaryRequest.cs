/*
 * Request carrying a full BeneficiaryModel so that its fields can be checked.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request
{
    public class ValidateBeneficiaryRequest : RequestBase
    {
        public BeneficiaryModel Beneficiary { get; set; }
    }
}
