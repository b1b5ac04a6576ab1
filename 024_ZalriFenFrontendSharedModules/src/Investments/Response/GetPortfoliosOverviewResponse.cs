/*
 * Response for the portfolios overview: the portfolio list, Srd2 switches, a further enablement
 * flag and the stored display preferences. Its message and result code come from
 * ResponseWithMessageBase.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Investments.Enums;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Response
{
    public class GetPortfoliosOverviewResponse : ResponseWithMessageBase<GeneralResultCode>
    {
        public List<PortfolioInfoModel> Portfolios { get; set; }
        /// <summary>
        /// These are plain bools, so an unset value reads false rather than null as it can in
        /// GetInvestmentsOverviewResponse.
        /// </summary>
        public bool IsSrd2SettingEnabled { get; set; }
        public bool IsSrd2SettingVisible { get; set; }
        public bool IsPerformanceInPercentage { get; set; }
        public bool IsHistoricPerformance { get; set; }
        public PortfolioItemType PortfolioItemType { get; set; }
        public bool IsInvestAtSelvezoEnabled { get; set; }
    }
}
