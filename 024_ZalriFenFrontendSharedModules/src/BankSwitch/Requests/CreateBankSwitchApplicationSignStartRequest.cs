/*
 * Start step of bank switch signing, carrying the application and a ValidationId, a field that
 * ValidateBankSwitchApplicationResponse also carries.
 */
using System.ComponentModel.DataAnnotations;
using ZalriFen.Frontend.Shared.Communication.Request;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Requests
{
    public class CreateBankSwitchApplicationSignStartRequest : SignStartRequestBase
    {
        public string ValidationId { get; set; }

        public BankSwitchApplicationModel BankSwitchApplication { get; set; }
    }
}
