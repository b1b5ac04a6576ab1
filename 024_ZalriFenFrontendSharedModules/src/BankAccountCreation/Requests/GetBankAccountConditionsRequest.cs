/*
 * Request for the conditions that apply to one account creation type, given as a
 * BankAccountCreationType value.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Requests
{
    public class GetBankAccountConditionsRequest : RequestBase
    {
        public BankAccountCreationType Type { get; set; }
    }
}
