/*
 * Login attempt response whose result is an AttemptLoginResult rather than a GeneralResultCode. It
 * returns a message, a challenge, the preferred language, the selectable user accounts and a
 * ServerStatus.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.Session.Enums;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses
{
    public class AttemptLoginPkiResponse : ResponseBase<AttemptLoginResult>
    {
        public MessageModel Message { get; set; }
        public string Challenge { get; set; }
        public string PreferredUserLanguage { get; set; }
        public List<UserAccountSelectionModel> AvailableUserAccounts { get; set; }
        public ServerStatus ServerStatus { get; set; }
    }
}
