/*
 * Response carrying one InvestmentInfoModel and a message, with a GeneralResultCode result from
 * ResponseBase.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Response
{
    public class GetInvestmentDetailResponse : ResponseBase<GeneralResultCode>
    {
        public InvestmentInfoModel Investment { get; set; }
        public MessageModel Message { get; set; }
    }
}
