/*
 * Lists the bank switch conditions as BankSwitchConditionModel items with a message; the list is
 * null unless set.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses
{
    public class GetBankSwitchConditionsResponse : ResponseBase<GeneralResultCode>
    {
        public List<BankSwitchConditionModel> Conditions { get; set; }
        public MessageModel Message { get; set; }
    }
}
