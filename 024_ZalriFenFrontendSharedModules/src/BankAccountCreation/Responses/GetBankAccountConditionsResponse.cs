/*
 * Returns the conditions for a creation type as ConditionModel items, each of which a later PDF
 * request can take, along with a message.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses
{
    public class GetBankAccountConditionsResponse : ResponseBase<GeneralResultCode>
    {
        public List<ConditionModel> Conditions { get; set; }

        public MessageModel Message { get; set; }
    }
}
