/*
 * Response typed on GeneralResultCode returning a BeneficiaryModel, a challenge map string, two
 * decimal daily limits, a ValidationId and a MessageModel.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response
{
    public class ValidateBeneficiaryResponse : ResponseBase<GeneralResultCode>
    {
        public BeneficiaryModel Beneficiary { get; set; }
        public string BeneficiaryIbanChallengeMap { get; set; }
        public decimal DailyLimitMobileTrusted { get; set; }
        public decimal DailyLimitOnline { get; set; }
        /// <summary>
        /// BeneficiarySignStartRequest and BeneficiaryScaSignStartRequest both carry a string
        /// property with this name.
        /// </summary>
        public string ValidationId { get; set; }
        public MessageModel Message { get; set; }
    }
}
