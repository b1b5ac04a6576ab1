/*
 * Response naming the third-party provider and listing the accounts with their consent types, plus
 * a message, under a general result code.
 */
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Responses
{
    public class GetAisInfoResponse : ResponseBase<GeneralResultCode>
    {
        public string ThirdPartyProviderName { get; set; }
        public List<XS2AAccountModel> Accounts { get; set; }
        public MessageModel Message { get; set; }
    }
}
