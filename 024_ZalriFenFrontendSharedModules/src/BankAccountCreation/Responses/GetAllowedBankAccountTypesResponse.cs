/*
 * Lists the account creation types allowed for the user, each as an AllowedTypeModel, together
 * with a message.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses
{
    public class GetAllowedBankAccountTypesResponse : ResponseBase<GeneralResultCode>
    {
        public List<AllowedTypeModel> AllowedTypes { get; set; }
        public MessageModel Message { get; set; }
    }
}
