/*
 * Response naming the third-party provider and listing payments as XS2APaymentModel items;
 * XS2APeriodicPaymentModel instances also fit this list because they derive from it.
 */
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Responses
{
    public class GetPisInfoResponse : ResponseBase<GeneralResultCode>
    {
        public string ThirdPartyProviderName { get; set; }
        public List<XS2APaymentModel> Payments { get; set; }
        public MessageModel Message { get; set; }
    }
}
