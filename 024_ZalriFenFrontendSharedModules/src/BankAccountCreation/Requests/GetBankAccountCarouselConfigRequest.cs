/*
 * Request for carousel configuration that names the account creation types the client supports and
 * the account categories to include; both lists are null unless set.
 */
using System.Collections.Generic;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Requests
{
    public class GetBankAccountCarouselConfigRequest : RequestBase
    {
        public List<BankAccountCreationType> SupportedBankAccountTypes { get; set; }
        public List<BankAccountCategory> Categories { get; set; }
    }
}
