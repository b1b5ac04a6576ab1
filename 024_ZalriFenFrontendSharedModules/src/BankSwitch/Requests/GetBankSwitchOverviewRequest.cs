/*
 * Request with no parameters for the list of the user's bank switches.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Requests
{
    public class GetBankSwitchOverviewRequest : RequestBase
    {
    }
}
