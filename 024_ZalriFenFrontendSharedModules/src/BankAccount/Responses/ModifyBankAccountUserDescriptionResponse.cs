/*
 * Result of changing an account's user description; it holds only a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Responses
{
    public class ModifyBankAccountUserDescriptionResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
