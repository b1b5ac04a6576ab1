/*
 * Wraps the investments controller and keeps the last good investments overview and portfolios
 * overview in two fields, so several readers can use them without new calls. GetInvestments and
 * GetPortfolios always call the server and overwrite their field. The cached readers call only
 * while the field is null, and a failed call leaves null, so the next read tries again. ClearCache
 * drops both overviews. The preference changes either clear the cache or patch the portfolios
 * overview in place. Details, balances, holdings and the deep link are fetched on every call.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using DrameLix.Util;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Investments.Enums;
using ZalriFen.Frontend.Shared.Modules.Investments.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;
using ZalriFen.Frontend.Shared.Modules.Investments.Request;
using ZalriFen.Frontend.Shared.Modules.Investments.Response;

namespace MobileApp.Shared.Services;

/// <summary>
/// Investments and portfolios (the overviews kept until ClearCache), their accounts, holdings and
/// balances, and the user's preferences for them.
/// </summary>
public class InvestmentService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IInvestmentsController investmentsController) : BaseService(platform, logHandler, installationProcessor, securityApi), IInvestmentService
{
    /// <summary>
    /// Null means not loaded yet, cleared, or the last load failed. Only GetInvestments sets it to
    /// a response.
    /// </summary>
    private GetInvestmentsOverviewResponse _investments;
    /// <summary>
    /// Null has the same meaning here. Only GetPortfolios sets it, and ModifyPortfolioPreferences
    /// patches it.
    /// </summary>
    private GetPortfoliosOverviewResponse _portfolios;

    public void ClearCache()
    {
        _investments = null;
        _portfolios = null;
    }

    public async Task<ControllerResult<GetInvestmentsOverviewResponse>> GetInvestments()
    {
        var response = await investmentsController.GetInvestmentsOverview(new GetInvestmentsOverviewRequest());
        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);
        // An error clears the cached overview rather than keeping an older one.
        _investments = result.HasError ? null : response;
        return result;
    }

    public async Task<IEnumerable<InvestmentInfoModel>> GetInvestmentsCached()
    {
        if (_investments == null)
        {
            // The returned result is dropped; the field set by GetInvestments is read instead, so
            // a failure gives an empty sequence.
            await GetInvestments();
        }

        return _investments?.Investments ?? [];
    }

    public async Task<ControllerResult<GetPortfoliosOverviewResponse>> GetPortfolios()
    {
        var response = await investmentsController.GetPortfoliosOverview(new GetPortfoliosOverviewRequest());
        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);
        // As with investments, an error empties this cache.
        _portfolios = result.HasError ? null : response;
        return result;
    }

    public async Task<IEnumerable<PortfolioInfoModel>> GetPortfoliosCached()
    {
        return (await GetPortfoliosOverviewCached())?.Portfolios ?? [];
    }

    public async Task<ControllerResult<GetInvestmentDetailResponse>> GetInvestment(string hashedId)
    {
        var response = await investmentsController.GetInvestmentDetail(new GetInvestmentDetailRequest { InvestmentHashedId = hashedId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetInvestmentBankAccountDetailResponse>> GetInvestmentBankAccountDetails(string iban)
    {
        var response = await investmentsController.GetInvestmentBankAccountDetail(new GetInvestmentBankAccountDetailRequest { BankAccountNumber = iban });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<IDictionary<string, InvestmentBankAccountInfoModel>> GetBalances(IEnumerable<string> bankAccountNumbers)
    {
        var response = await investmentsController.GetInvestmentBankAccountBalance(new GetInvestmentBankAccountBalanceRequest { BankAccountNumbers = bankAccountNumbers.ToList() });
        var accounts = response?.ResultCode == GeneralResultCode.Success ? response.InvestmentBankAccounts ?? [] : [];

        // Duplicate account numbers keep the first entry. Example: two balances for the same
        // number give one key holding the first. A failed call gives an empty dictionary.
        return accounts.GroupBy(account => account.BankAccountNumber).ToDictionary(group => group.Key, group => group.First());
    }

    /// <summary>
    /// The link that opens the investment app (or its store page) for the user's first investment.
    /// </summary>
    public async Task<ControllerResult<GetDeepLinkBeleggenAtSelvezoResponse>> GetInvestmentDeepLink()
    {
        // Only the first cached investment is used. With none, both numbers are sent as null.
        var investment = (await GetInvestmentsCached()).FirstOrDefault();
        var response = await investmentsController.GetDeepLinkBeleggenAtSelvezo(new GetDeepLinkBeleggenAtSelvezoRequest
        {
            InvestmentNumber = investment?.InvestmentNumber,
            BankAccountNumber = investment?.BankAccounts?.FirstOrDefault()?.BankAccountNumber
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<InvestmentInfoModel> GetInvestmentByIban(string bankAccountNumber)
    {
        // Both sides go through UnformatIBAN, so the numbers are compared in the same unformatted
        // form. If nothing matches, the result is null.
        var wanted = UtilFormatting.UnformatIBAN(bankAccountNumber);
        return (await GetInvestmentsCached()).FirstOrDefault(investment =>
            investment.BankAccounts?.Any(account => UtilFormatting.UnformatIBAN(account.BankAccountNumber) == wanted) ?? false);
    }

    public async Task<InvestmentHoldingInfoModel> GetInvestmentHoldingData(string investmentHashedId, string iban, string isin)
    {
        // The account detail is fetched on every call, not cached. An error gives null.
        var result = await GetInvestmentBankAccountDetails(iban);
        return result.HasError
            ? null
            : result.Response.InvestmentBankAccount?.Holdings?.FirstOrDefault(holding => holding.Isin == isin
                && (investmentHashedId == null || holding.InvestmentHashedId == investmentHashedId));
    }

    public async Task<ControllerResult<ModifyInvestmentSrdMessagesPreferenceResponse>> ModifyInvestmentSrdMessagesPreference(string hashedId, bool isSrd2MessageEnabled)
    {
        var response = await investmentsController.ModifyInvestmentSrdMessagesPreference(new ModifyInvestmentSrdMessagesPreferenceRequest { HashedId = hashedId, IsSrd2MessageEnabled = isSrd2MessageEnabled });
        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);
        if (!result.HasError)
        {
            // The whole cache is dropped after a successful change, so the next cached read
            // reloads both overviews with the new setting.
            ClearCache();
        }

        return result;
    }

    public async Task<ControllerResult<ModifyPortfolioPreferencesResponse>> ModifyPortfolioPreferences(bool isPortfolioPerformanceInPercentage, bool isPortfolioPerformanceHistoric, PortfolioItemType portfolioItemType)
    {
        var response = await investmentsController.ModifyPortfolioPreferences(new ModifyPortfolioPreferencesRequest
        {
            IsPortfolioPerformanceInPercentage = isPortfolioPerformanceInPercentage,
            IsPortfolioPerformanceHistoric = isPortfolioPerformanceHistoric,
            PortfolioItemType = portfolioItemType
        });

        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);
        // With nothing cached there is nothing to patch; the next load brings the server's values.
        if (!result.HasError && _portfolios != null)
        {
            _portfolios.IsPerformanceInPercentage = isPortfolioPerformanceInPercentage;
            _portfolios.IsHistoricPerformance = isPortfolioPerformanceHistoric;
            _portfolios.PortfolioItemType = portfolioItemType;
        }

        return result;
    }

    public async Task<bool> IsInvestmentSrd2SettingEnabled()
    {
        // Loads the investments overview if needed. A failed load gives false.
        await GetInvestmentsCached();
        return _investments?.IsSrd2SettingEnabled ?? false;
    }

    public async Task<bool> IsInvestmentSrd2SettingVisible()
    {
        await GetInvestmentsCached();
        return _investments?.IsSrd2SettingVisible ?? false;
    }

    public async Task<bool> IsHistoricPerformance()
    {
        return (await GetPortfoliosOverviewCached())?.IsHistoricPerformance ?? false;
    }

    public async Task<bool> IsPerformanceInPercentage()
    {
        return (await GetPortfoliosOverviewCached())?.IsPerformanceInPercentage ?? false;
    }

    public async Task<PortfolioItemType> GetPortfolioItemType()
    {
        // BankAccount is the fallback when the portfolios overview cannot be loaded.
        return (await GetPortfoliosOverviewCached())?.PortfolioItemType ?? PortfolioItemType.BankAccount;
    }

    /// <summary>
    /// Returns null when the load fails, and each reader turns that into its own default.
    /// </summary>
    private async Task<GetPortfoliosOverviewResponse> GetPortfoliosOverviewCached()
    {
        if (_portfolios == null)
        {
            await GetPortfolios();
        }

        return _portfolios;
    }
}
