/*
 * Beneficiary sign finish info; it adds nothing to SignFinishInfoBase.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models
{
    public class BeneficiarySignFinishInfo : SignFinishInfoBase
    { }
}
