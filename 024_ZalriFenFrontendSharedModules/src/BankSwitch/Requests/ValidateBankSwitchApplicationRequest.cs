/*
 * Request carrying a bank switch application for validation; the matching response returns a
 * ValidationId.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Requests
{
    public class ValidateBankSwitchApplicationRequest : RequestBase
    {
        public BankSwitchApplicationModel BankSwitchApplication { get; set; }
    }
}
