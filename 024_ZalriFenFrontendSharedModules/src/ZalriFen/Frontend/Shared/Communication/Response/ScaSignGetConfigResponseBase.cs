/*
 * Sign config response with a general result code and a list of config entries, where each
 * subclass carries one method's status, plus a shared message.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Communication.Response
{
    public class ScaSignGetConfigResponseBase : ResponseBase<GeneralResultCode>
    {
        public List<ScaAuthenticationConfigModelBase> AuthenticationConfigs { get; set; }

        public MessageModel AuthenticationsMessage { get; set; }
    }
}
