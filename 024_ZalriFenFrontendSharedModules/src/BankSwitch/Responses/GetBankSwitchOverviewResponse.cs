/*
 * Returns the user's bank switches as BankSwitchOverviewModel items; it carries no MessageModel.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses
{
    public class GetBankSwitchOverviewResponse : ResponseBase<GeneralResultCode>
    {
        public List<BankSwitchOverviewModel> BankSwitchOverview { get; set; }
    }
}
