/*
 * Result of cancelling an account creation; it holds only a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses
{
    public class CancelBankAccountResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
