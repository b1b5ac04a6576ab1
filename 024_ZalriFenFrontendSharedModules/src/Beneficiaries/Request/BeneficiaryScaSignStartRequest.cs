/*
 * Extends ScaSignStartRequestBase with one extra string, ValidationId.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request
{
    public class BeneficiaryScaSignStartRequest : ScaSignStartRequestBase
    {
        /// <summary>
        /// ValidateBeneficiaryResponse and BeneficiarySignStartRequest both have a string property
        /// with this same name.
        /// </summary>
        public string ValidationId { get; set; }
    }
}
