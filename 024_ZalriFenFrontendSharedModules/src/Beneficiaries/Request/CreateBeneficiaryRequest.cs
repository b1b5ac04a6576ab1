/*
 * Request derived from RequestBase that pairs a full BeneficiaryModel with a hashed identifier
 * string.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request
{
    public class CreateBeneficiaryRequest : RequestBase
    {
        /// <summary>
        /// Same type that ValidateBeneficiaryResponse returns in its Beneficiary property.
        /// </summary>
        public BeneficiaryModel Beneficiary { get; set; }
        public string BeneficiaryVerificationHashedId { get; set; }
    }
}
