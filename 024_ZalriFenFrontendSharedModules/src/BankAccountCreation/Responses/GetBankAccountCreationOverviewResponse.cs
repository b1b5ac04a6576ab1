/*
 * Returns the account creation overview as a list of BankAccountCreationModel items together with
 * a message; the list is null unless set.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses
{
    public class GetBankAccountCreationOverviewResponse : ResponseBase<GeneralResultCode>
    {
        public List<BankAccountCreationModel> BankAccountCreationOverview { get; set; }
        public MessageModel Message { get; set; }
    }
}
