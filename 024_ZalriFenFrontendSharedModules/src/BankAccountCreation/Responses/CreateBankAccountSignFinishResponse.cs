/*
 * Final result of account creation, typed by AuthenticationVerifyAction rather than
 * GeneralResultCode. Besides PIN info and a message, it carries the hashed id, the created account
 * and its creation status, the account counts per category, and an action object for after
 * creation.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses
{
    public class CreateBankAccountSignFinishResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }

        public string HashedId { get; set; }

        public BankAccountModel CreatedBankAccount { get; set; }
        /// <summary>
        /// This status is nullable, so a missing status can be told apart from any enum value.
        /// </summary>
        public BankAccountCreationStatus? CreatedBankAccountStatus { get; set; }

        public Dictionary<BankAccountCategory, int> BankAccountsPerCategory { get; set; }

        public IBankAccountCreationAction ActionAfterCreation { get; set; }
    }
}
