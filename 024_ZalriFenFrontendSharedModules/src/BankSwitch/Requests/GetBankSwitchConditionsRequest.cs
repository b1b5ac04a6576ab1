/*
 * Request for the bank switch conditions that apply to one BankSwitchAccountType.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Requests
{
    public class GetBankSwitchConditionsRequest : RequestBase
    {
        public BankSwitchAccountType BankSwitchAccountType { get; set; }
    }
}
