/*
 * Response typed on BeneficiarySignStartResultCode through ResponseBase's generic argument;
 * besides the inherited members it carries a MobileUcrTicketDisplayModel and a MessageModel.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response
{
    public class BeneficiarySignStartResponse : ResponseBase<BeneficiarySignStartResultCode>
    {
        public MobileUcrTicketDisplayModel UcrDisplay { get; set; }
        public MessageModel Message { get; set; }
    }
}
