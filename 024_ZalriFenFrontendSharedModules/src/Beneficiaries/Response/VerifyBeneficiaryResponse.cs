/*
 * Response typed on GeneralResultCode that carries a single BeneficiaryVerificationModel and
 * declares no MessageModel.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response
{
    public class VerifyBeneficiaryResponse :ResponseBase<GeneralResultCode>
    {
        public BeneficiaryVerificationModel BeneficiaryVerificationInfo { get; set; }
    }
}
