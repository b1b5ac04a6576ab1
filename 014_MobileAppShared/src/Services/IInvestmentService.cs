/*
 * Declares investment and portfolio reads, balance lookups, a deep link, holding data, and
 * preference reads and changes. GetInvestments and GetPortfolios return wrapped responses. Their
 * Cached counterparts return bare lists and sit alongside ClearCache. Preference values set
 * through ModifyPortfolioPreferences and ModifyInvestmentSrdMessagesPreference have matching
 * getters at the end of the interface.
 */
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Investments.Enums;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;
using ZalriFen.Frontend.Shared.Modules.Investments.Response;

namespace MobileApp.Shared.Services;

public interface IInvestmentService
{
    void ClearCache();

    Task<ControllerResult<GetInvestmentsOverviewResponse>> GetInvestments();

    /// <summary>
    /// Returns plain item lists instead of a ControllerResult, as GetPortfoliosCached does.
    /// </summary>
    Task<IEnumerable<InvestmentInfoModel>> GetInvestmentsCached();

    Task<ControllerResult<GetPortfoliosOverviewResponse>> GetPortfolios();

    Task<IEnumerable<PortfolioInfoModel>> GetPortfoliosCached();

    Task<ControllerResult<GetInvestmentDetailResponse>> GetInvestment(string hashedId);

    Task<ControllerResult<GetInvestmentBankAccountDetailResponse>> GetInvestmentBankAccountDetails(string iban);

    /// <summary>
    /// Takes several bank account numbers and returns a dictionary keyed by string.
    /// </summary>
    Task<IDictionary<string, InvestmentBankAccountInfoModel>>
        GetBalances(IEnumerable<string> bankAccountNumbers);

    Task<ControllerResult<GetDeepLinkBeleggenAtSelvezoResponse>> GetInvestmentDeepLink();

    Task<InvestmentInfoModel> GetInvestmentByIban(string bankAccountNumber);

    /// <summary>
    /// A holding is addressed by three values together: the investment hashed id, an IBAN and an
    /// ISIN.
    /// </summary>
    Task<InvestmentHoldingInfoModel> GetInvestmentHoldingData(string investmentHashedId, string iban, string isin);

    Task<ControllerResult<ModifyInvestmentSrdMessagesPreferenceResponse>> ModifyInvestmentSrdMessagesPreference(
        string hashedId, bool isSrd2MessageEnabled);

    /// <summary>
    /// All three portfolio preferences are sent in one call. The matching getters are
    /// IsPerformanceInPercentage, IsHistoricPerformance and GetPortfolioItemType.
    /// </summary>
    Task<ControllerResult<ModifyPortfolioPreferencesResponse>> ModifyPortfolioPreferences(
        bool isPortfolioPerformanceInPercentage, bool isPortfolioPerformanceHistoric,
        PortfolioItemType portfolioItemType);

    Task<bool> IsInvestmentSrd2SettingEnabled();
    
    Task<bool> IsInvestmentSrd2SettingVisible();

    Task<bool> IsHistoricPerformance();
    
    Task<bool> IsPerformanceInPercentage();
    
    Task<PortfolioItemType> GetPortfolioItemType();
}
