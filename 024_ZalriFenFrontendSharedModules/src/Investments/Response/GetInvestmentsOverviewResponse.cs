/*
 * Response listing InvestmentInfoModel items with a message. The two Srd2 flags are nullable here,
 * so they can be absent, unlike the plain bools in GetPortfoliosOverviewResponse.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Response
{
    public class GetInvestmentsOverviewResponse : ResponseBase<GeneralResultCode>
    {
        public List<InvestmentInfoModel> Investments { get; set; }
        public MessageModel Message { get; set; }
        public bool? IsSrd2SettingEnabled { get; set; }
        public bool? IsSrd2SettingVisible { get; set; }
    }
}
