/*
 * Extends SignFinishResponseBase with a CardRequestConfirmationPageType, a field the debit renewal
 * finish response also carries.
 */
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses
{
    public class RequestRenewCreditCardSignFinishResponse : SignFinishResponseBase
    {
        public CardRequestConfirmationPageType ConfirmationPageType { get; set; }
    }
}
