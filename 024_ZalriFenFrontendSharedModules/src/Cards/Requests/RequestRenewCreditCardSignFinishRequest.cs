/*
 * Request that adds nothing to SignFinishRequestBase; every member is inherited.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestRenewCreditCardSignFinishRequest : SignFinishRequestBase
    {
    }
}
