/*
 * Reply to the debit renewal finish step, typed on AuthenticationVerifyAction like
 * BeneficiarySignFinishResponse. It adds pin info, a MessageModel and the same
 * CardRequestConfirmationPageType as the credit renewal finish response.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses
{
    public class RequestRenewDebetCardSignFinishResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
        public CardRequestConfirmationPageType ConfirmationPageType { get; set; }
    }
}
