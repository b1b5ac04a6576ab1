/*
 * Response typed on AuthenticationVerifyAction through ResponseBase's generic argument, with one
 * extra MessageModel property.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response
{
    public class BeneficiarySignFinishResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public MessageModel Message { get; set; }
    }
}
