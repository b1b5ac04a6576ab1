/*
 * Result of the finishing step, with an AuthenticationVerifyAction result code rather than a
 * general one, returning the direct debit, PIN info and a message.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;

namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses
{
    public class ModifyDirectDebitSignFinishResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public DirectDebitModel DirectDebit { get; set; }

        public MobilePkiPinInfoModel PinInfo { get; set; }

        public MessageModel Message { get; set; }
    }
}
