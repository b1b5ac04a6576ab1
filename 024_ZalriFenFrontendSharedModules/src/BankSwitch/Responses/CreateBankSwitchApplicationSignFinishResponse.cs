/*
 * Finish step of bank switch signing; it adds nothing to SignFinishResponseBase.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses
{
    public class CreateBankSwitchApplicationSignFinishResponse : SignFinishResponseBase
    {
    }
}
