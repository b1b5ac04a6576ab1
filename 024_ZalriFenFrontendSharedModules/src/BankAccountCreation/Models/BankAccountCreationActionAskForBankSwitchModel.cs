using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models
{
    /// <summary>
    /// Asked of the user when an account opening should lead on to a bank switch; names the target
    /// account and which kind of account is being switched.
    /// </summary>
    public class BankAccountCreationActionAskForBankSwitchModel : IBankAccountCreationAction
    {
        /// <summary>
        /// De rekening bij SELVEZO waarnaar overgestapt wordt
        /// </summary>
        public BankAccountModel BankAccountSelvezo { get; set; }

        /// <summary>
        /// Het type rekening voor de bankoverstap
        /// </summary>
        public BankSwitchAccountType BankSwitchAccountType { get; set; }
    }
}
