/*
 * Keeps the state behind several tabs: communication, consents, documents, investments, language
 * and profile. Each manager fetches through its service and turns a failed answer into an empty or
 * null value instead of passing the failure on. The results are exposed as observable properties
 * for the pages to bind to. Most managers have a Reset that returns them to their first state, but
 * LanguageManager's keeps the language. ConsentManager reads the account picked in the account
 * detail manager, so that account must be set before its Init runs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Login;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using DrameLix.App;
using QuaroNo.Interfaces;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Consents.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.About;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Profile;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;

namespace MobileApp.Shared.Managers;

/// <summary>
/// The communication tab: the user's own offices and which of its sections have loaded.
/// </summary>
public partial class CommunicationManager(IOfficeService officeService) : ObservableObject, ICommunicationManager
{
    /// <summary>
    /// Null until the first fetch and again after Reset; after a fetch it is never null.
    /// </summary>
    [ObservableProperty]
    public partial IEnumerable<OfficeInfoModel> MyOffices { get; set; }

    /// <summary>
    /// Only stored and cleared here; Reset sets it back to null.
    /// </summary>
    [ObservableProperty]
    public partial UserAccountSelectionModel MessagesInitializedUserAccount { get; set; }

    [ObservableProperty]
    public partial bool DocumentsInitialized { get; set; }

    [ObservableProperty]
    public partial bool OfficesInitialized { get; set; }

    [ObservableProperty]
    public partial AnnouncementModel SelectedAnnouncement { get; set; }

    public async Task GetMyOffices()
    {
        var result = await officeService.GetMyOffices();
        // On error the offices become an empty list, not null, and OfficesInitialized stays false,
        // so a failed call can be told apart from a user with no offices. A good answer without an
        // Offices list also gives an empty list.
        MyOffices = result.HasError ? [] : result.Response.Offices ?? [];
        OfficesInitialized = !result.HasError;
    }

    public void Reset()
    {
        // Goes back to null here, unlike the empty list left by a failed fetch.
        MyOffices = null;
        MessagesInitializedUserAccount = null;
        DocumentsInitialized = false;
        OfficesInitialized = false;
        SelectedAnnouncement = null;
    }
}

/// <summary>
/// The third parties with access to the account shown in the account detail.
/// </summary>
public partial class ConsentManager(IConsentService consentService, IAccountDetailManager accountDetailManager) : ObservableObject, IConsentManager
{
    [ObservableProperty]
    public partial ObservableCollection<ConsentInfoModel> Consents { get; set; } = [];

    [ObservableProperty]
    public partial ConsentInfoModel SelectedConsent { get; set; }

    public async Task Init()
    {
        // Without a picked account, or with an account that has no IBAN, no call is made and the
        // list is empty.
        var iban = accountDetailManager.SelectedAccount?.BankAccountNumberIban;
        Consents = iban == null ? [] : new ObservableCollection<ConsentInfoModel>(await consentService.GetConsents(iban));
    }

    public void Reset()
    {
        Consents = [];
        SelectedConsent = null;
    }
}

/// <summary>
/// The documents to sign and the document messages still unread, counted for the communication tab.
/// </summary>
public partial class DocumentManager(IDocumentService documentService, ICommunicationService communicationService) : ObservableObject, IDocumentManager
{
    [ObservableProperty]
    public partial MessageModel Message { get; set; }

    [ObservableProperty]
    public partial DocumentInfoModel SelectedSignDocument { get; set; }

    [ObservableProperty]
    public partial CommunicationMessageModel SelectedCommunicationDocument { get; set; }

    [ObservableProperty]
    public partial Dictionary<string, List<CommunicationMessageAttachmentModel>> CommunicationAttachments { get; set; } = new();

    [ObservableProperty]
    public partial int DocumentsCount { get; set; }

    [ObservableProperty]
    public partial int DocumentsToReadCount { get; set; }

    [ObservableProperty]
    public partial int DocumentsToSignCount { get; set; }

    [ObservableProperty]
    public partial string DocumentsToReadDescription { get; set; }

    [ObservableProperty]
    public partial string DocumentsToSignDescription { get; set; }

    [ObservableProperty]
    public partial bool IsCountingDocuments { get; set; }

    public async Task CountDocuments()
    {
        IsCountingDocuments = true;
        try
        {
            // Unread documents are counted from the document messages. A failed call leaves the
            // read count and the attachments from the previous run.
            var documentMessages = await communicationService.GetDocumentCommunicationMessages();
            if (!documentMessages.HasError)
            {
                CommunicationAttachments = documentMessages.Response.Attachments ?? new();
                // Messages marked AlwaysUnread count as unread, as do plain unread ones.
                DocumentsToReadCount = (documentMessages.Response.DocumentCommunicationMessages ?? [])
                    .Count(message => message.Status is CommunicationMessageStatus.Unread or CommunicationMessageStatus.AlwaysUnread);
            }

            // Asked even when the message call failed, so the sign count is always fresh.
            DocumentsToSignCount = await documentService.CountDocumentsToSign();
            // The tab total adds both kinds; for example, 2 unread and 3 to sign give 5.
            DocumentsCount = DocumentsToReadCount + DocumentsToSignCount;

            // Each count goes to DescriptionUtils.CountDescription together with its singular and
            // plural resource texts.
            DocumentsToReadDescription = DescriptionUtils.CountDescription(DocumentsToReadCount, AppResources.communication_documents_description_single, AppResources.communication_documents_description);
            DocumentsToSignDescription = DescriptionUtils.CountDescription(DocumentsToSignCount, AppResources.communication_documents_to_sign_description_single, AppResources.communication_documents_to_sign_description);
        }
        finally
        {
            // In finally, so the flag drops even if either call throws.
            IsCountingDocuments = false;
        }
    }

    public void Reset()
    {
        Message = null;
        SelectedSignDocument = null;
        SelectedCommunicationDocument = null;
        CommunicationAttachments = new();
        DocumentsCount = 0;
        DocumentsToReadCount = 0;
        DocumentsToSignCount = 0;
        DocumentsToReadDescription = null;
        DocumentsToSignDescription = null;
    }
}

/// <summary>
/// The investments tab: investments and portfolios in one list, the one picked, and opening the
/// bank's investment app.
/// </summary>
public partial class InvestmentManager : ObservableObject, IInvestmentManager
{
    private readonly IInvestmentService _investmentService;
    private readonly IAppManager _appManager;

    public InvestmentManager(IInvestmentService investmentService, IAppManager appManager)
    {
        _investmentService = investmentService;
        _appManager = appManager;
        OpenInvestmentAppCommand = new AsyncRelayCommand(OpenInvestmentApp);
    }

    [ObservableProperty]
    public partial ExtendedObservableCollection<IListItem> Investments { get; set; } = [];

    [ObservableProperty]
    public partial PortfolioInfoModel SelectedPortfolio { get; set; }

    [ObservableProperty]
    public partial InvestmentInfoModel SelectedInvestment { get; set; }

    [ObservableProperty]
    public partial InvestmentBankAccountInfoModel SelectedInvestmentAccount { get; set; }

    [ObservableProperty]
    public partial InvestmentHoldingInfoModel SelectedInvestmentHolding { get; set; }

    [ObservableProperty]
    public partial bool IsInvestAtSelvezoEnabled { get; private set; }

    public IAsyncRelayCommand OpenInvestmentAppCommand { get; }

    /// <summary>
    /// Investment accounts (of every investment) first, then the portfolios, as list rows.
    /// </summary>
    public async Task Init()
    {
        // Investments come from the cached call and portfolios from a fresh one; the two calls are
        // awaited one after the other.
        var investments = await _investmentService.GetInvestmentsCached();
        var portfolios = await _investmentService.GetPortfolios();

        // A failed portfolio answer turns the flag off and adds no portfolio rows, but the
        // investment accounts still show.
        IsInvestAtSelvezoEnabled = !portfolios.HasError && portfolios.Response.IsInvestAtSelvezoEnabled;

        // Every investment's accounts are flattened in investment order; each row is titled by the
        // user's description, or else by the account name. Portfolio rows follow, titled by
        // portfolio name.
        var items = investments.SelectMany(investment => investment.BankAccounts ?? [])
            .Select(account => (IListItem)new SelectableListItem<InvestmentBankAccountInfoModel>(account) { Title = account.BankAccountUserDescription ?? account.BankAccountName })
            .Concat((portfolios.HasError ? [] : portfolios.Response.Portfolios ?? [])
                .Select(portfolio => (IListItem)new SelectableListItem<PortfolioInfoModel>(portfolio) { Title = portfolio.Name }))
            .ToList();
        // The existing collection is refilled rather than swapped, so the Investments property
        // keeps the same instance.
        Investments.ReplaceRange(items);
    }

    public async Task InitAccountDetails()
    {
        // An account must first be picked from the list; otherwise nothing happens.
        if (SelectedInvestmentAccount == null)
        {
            return;
        }

        var result = await _investmentService.GetInvestmentBankAccountDetails(SelectedInvestmentAccount.BankAccountNumber);
        if (!result.HasError && result.Response.InvestmentBankAccount != null)
        {
            // The detailed account replaces the picked one. On an error or an empty answer, the
            // list's version stays.
            SelectedInvestmentAccount = result.Response.InvestmentBankAccount;
        }
    }

    /// <summary>
    /// Opens the app at the server's link; without it installed, its store page.
    /// </summary>
    private async Task OpenInvestmentApp()
    {
        var result = await _investmentService.GetInvestmentDeepLink();
        if (result.HasError)
        {
            // A failed link request shows the result's message and opens nothing.
            await Extensions.ControllerResultExtensions.ShowControllerResultMessage(result);
            return;
        }

        // OpenDeepLink reports whether the app opened. Only when it did not, and a store link is
        // present, does the store page open through the MAUI launcher.
        if (!await _appManager.OpenDeepLink(result.Response.DeepLinkBeleggenAtSelvezo) && !string.IsNullOrEmpty(result.Response.StoreLinkBeleggenAtSelvezo))
        {
            await Launcher.Default.OpenAsync(result.Response.StoreLinkBeleggenAtSelvezo);
        }
    }

    public void Reset()
    {
        // The list is emptied through ReplaceRange on the same instance, and every pick is
        // dropped.
        Investments.ReplaceRange([]);
        SelectedPortfolio = null;
        SelectedInvestment = null;
        SelectedInvestmentAccount = null;
        SelectedInvestmentHolding = null;
        IsInvestAtSelvezoEnabled = false;
    }
}

/// <summary>
/// The languages the app offers and the active one; picking one switches the app to it.
/// </summary>
public partial class LanguageManager : ObservableObject, ILanguageManager
{
    [ObservableProperty]
    public partial bool IsMultiLanguageEnabled { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<Language> SupportedLanguages { get; set; } = [];

    [ObservableProperty]
    public partial Language ActiveLanguage { get; set; }

    /// <summary>
    /// Without more languages on offer only the active one is listed.
    /// </summary>
    public async Task Init(bool isMultiLanguageEnabled)
    {
        IsMultiLanguageEnabled = isMultiLanguageEnabled;
        // The culture is read before the list is built, because both the filter and the active
        // pick compare culture names against it.
        var culture = await LanguageUtils.GetCulture();
        var languages = LanguageUtils.GetSupportedLanguages();

        // With a single language, the list holds only the language whose culture name matches the
        // current culture; if none matches, the list is empty.
        SupportedLanguages = new ObservableCollection<Language>(isMultiLanguageEnabled ? languages : languages.Where(language => language.Culture.Name == culture.Name));
        // The current culture is preferred, then the first language; an empty list makes
        // ActiveLanguage null. The list must be filled before this line, because
        // OnActiveLanguageChanged walks it.
        ActiveLanguage = SupportedLanguages.FirstOrDefault(language => language.Culture.Name == culture.Name) ?? SupportedLanguages.FirstOrDefault();
    }

    partial void OnActiveLanguageChanged(Language value)
    {
        // Runs only when the value really changes. Every language is unmarked except the new one,
        // so at most one row shows as selected.
        foreach (var language in SupportedLanguages)
        {
            language.IsSelected = language == value;
        }

        if (value != null)
        {
            // The culture switch is started but not awaited. Init also reaches this line, setting
            // the culture it has just read.
            _ = LanguageUtils.SetCulture(value.Culture);
        }
    }

    /// <summary>
    /// The language outlives a log-out.
    /// </summary>
    public void Reset()
    {
    }
}

/// <summary>
/// The profile tab's data, each fetched once unless forced.
/// </summary>
public partial class ProfileManager(ISettingsService settingsService) : ObservableObject, IProfileManager
{
    [ObservableProperty]
    public partial GetAboutInfoResponse AboutInfo { get; set; }

    [ObservableProperty]
    public partial GetProfileResponse Profile { get; set; }

    [ObservableProperty]
    public partial CustomerInfoModel CustomerInfo { get; set; }

    [ObservableProperty]
    public partial GetDailyLimitsResponse DailyLimits { get; set; }

    [ObservableProperty]
    public partial Thickness MarginHack { get; set; }

    public async Task InitAboutInfo()
    {
        // Fetched once. A failed answer stores null, so the next call asks again.
        AboutInfo ??= Successful(await settingsService.GetAboutInfo());
    }

    public async Task InitProfile(bool force = false)
    {
        if (Profile == null || force)
        {
            // force fetches again even when a profile is held; a failed answer then replaces the
            // held profile with null.
            Profile = Successful(await settingsService.GetProfile());
        }
    }

    public async Task InitCustomerInfo(bool force = false)
    {
        if (CustomerInfo == null || force)
        {
            // Only the CustomerInfo of a successful answer is kept; a failure gives null.
            CustomerInfo = Successful(await settingsService.GetCustomerInfo())?.CustomerInfo;
        }
    }

    public async Task InitDailyLimits()
    {
        // No caching here: the limits are fetched on every call.
        DailyLimits = Successful(await settingsService.GetDailyLimits());
    }

    /// <summary>
    /// Nudges the page by a pixel so it lays itself out again.
    /// </summary>
    public void SetMarginHack(bool hackit = false)
    {
        // hackit true gives a 1-unit bottom margin and false gives none; switching between the two
        // changes the property, so the bound page updates.
        MarginHack = hackit ? new Thickness(0, 0, 0, 1) : new Thickness(0);
    }

    private static T Successful<T>(T response) where T : ResponseBase<GeneralResultCode>
    {
        // Any result code other than Success, and a missing response, become null, so callers only
        // need to test for null.
        return response?.ResultCode == GeneralResultCode.Success ? response : null;
    }

    public void Reset()
    {
        // Clearing these makes each Init fetch again on its next use.
        AboutInfo = null;
        Profile = null;
        CustomerInfo = null;
        DailyLimits = null;
    }
}
