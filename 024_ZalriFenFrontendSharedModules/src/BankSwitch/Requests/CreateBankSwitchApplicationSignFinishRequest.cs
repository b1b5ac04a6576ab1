/*
 * Finish step of bank switch signing; it adds nothing to SignFinishRequestBase.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Requests
{
    public class CreateBankSwitchApplicationSignFinishRequest : SignFinishRequestBase
    {
    }
}
