/*
 * Finish step of account creation, carrying the signature and the chosen AuthenticationMethod.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Requests
{
    public class CreateBankAccountSignFinishRequest : RequestBase
    {
        public string Signature { get; set; }

        public AuthenticationMethod AuthenticationMethod { get; set; }

    }
}
