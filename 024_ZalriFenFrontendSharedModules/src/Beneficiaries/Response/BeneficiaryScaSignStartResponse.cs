/*
 * Beneficiary response that adds nothing to ScaSignStartResponseBase; every member is inherited.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response
{
    public class BeneficiaryScaSignStartResponse : ScaSignStartResponseBase
    {
    }
}
