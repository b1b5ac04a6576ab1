/*
 * Carries fiscal ceiling figures for one account: flags for showing and editing the ceiling, the
 * standard and raised ceilings each with an info text, the amount deposited this year, and a
 * maximum deposit amount with its own show flag. Message handling comes from
 * ResponseWithMessageBase.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Responses
{
    public class GetFiscalInfoResponse : ResponseWithMessageBase<GeneralResultCode>
    {
        public bool CanEditFiscalCeiling { get; set; }
        public bool ShowEditFiscalCeiling { get; set; }
        public string FiscalCeilingOverviewInfo { get; set; }
        public decimal StandardCeiling { get; set; }
        public string FiscalCeilingStandardInfo { get; set; }
        public decimal RaisedCeiling { get; set; }
        public string FiscalCeilingRaisedInfo { get; set; }
        public decimal AmountDepositedThisYear { get; set; }
        public decimal MaximumAmountToBeDeposited { get; set; }
        public bool ShowMaximumAmountToBeDeposited { get; set; }
    }
}
