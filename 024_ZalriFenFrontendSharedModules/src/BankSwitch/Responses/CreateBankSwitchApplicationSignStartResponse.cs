/*
 * Start step of bank switch signing; it adds nothing to SignStartResponseBase.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses
{
    public class CreateBankSwitchApplicationSignStartResponse : SignStartResponseBase
    {
    }
}
