/*
 * Request storing three portfolio display preferences; GetPortfoliosOverviewResponse returns
 * values of these same types.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Investments.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Request
{
    public class ModifyPortfolioPreferencesRequest : RequestBase
    {
        public bool IsPortfolioPerformanceInPercentage { get; set; }
        public bool IsPortfolioPerformanceHistoric { get; set; }
        public PortfolioItemType PortfolioItemType { get; set; }
    }
}
