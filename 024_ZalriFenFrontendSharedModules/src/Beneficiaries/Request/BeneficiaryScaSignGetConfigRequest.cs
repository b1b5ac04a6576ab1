/*
 * Beneficiary request that adds nothing to ScaSignGetConfigRequestBase; every member is inherited.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request
{
    public class BeneficiaryScaSignGetConfigRequest : ScaSignGetConfigRequestBase
    {

    }
}
