/*
 * Response that adds nothing to SignStartResponseBase; every member is inherited.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses
{
    public class RequestRenewCreditCardSignStartResponse : SignStartResponseBase
    {

    }
}
