/*
 * Builds the Services tab: per-category product counts with their descriptions and flags, a card
 * badge, and a list of announcements that can be opened or dismissed. OnAppearingAsync blocks
 * logout, runs GetOverviewProducts and GetAnnouncements concurrently, then unblocks logout
 * whatever the outcome. Each loader is guarded by its own initialized flag, which it sets in a
 * finally block, so later appearances reuse what was loaded until something clears the flag.
 * OnCloseAnnouncement clears AnnouncementsInitialized to force a fresh fetch. Reset runs
 * base.Reset before emptying Announcements. The navigation commands open Shell routes, except
 * insurances, which launches a linked external app.
 */
using System.Collections.ObjectModel;
using System.Web;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Attributes;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.InternalCommunication.App;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using MobileApp.Shared.ViewModels;
using DrameLix.App;
using DrameLix.Extensions;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Responses;
using Microsoft.Maui.Controls;

namespace MobileApp.Shared.ViewModels.Main;

/// <summary>
///     ViewModel for the Services tab page, showing overview of all the customer's products.
/// </summary>
public class ServicesViewModel : BaseViewModel
{
    #region --- Fields ---

    /// <summary>
    /// Used to fetch the announcements for the services page and to delete a dismissed announcement
    /// by its HashedId.
    /// </summary>
    private readonly ICommunicationService _communicationService;
    /// <summary>
    /// Shared manager that receives the chosen article announcement before the article detail route
    /// is opened.
    /// </summary>
    private readonly Managers.ICommunicationManager _communicationManager;
    /// <summary>
    /// Supplies the linked-app info whose package name OnToInsurances hands to _appManager for
    /// launching.
    /// </summary>
    private readonly ILinkedAppService _linkedAppService;
    private readonly IAppManager _appManager;
    /// <summary>
    /// Source of both the product counts and the overview badges read in GetOverviewProducts.
    /// </summary>
    private readonly IUserAccountService _userAccountService;

    #endregion

    #region --- Properties ---

    /// <summary>
    ///     Whether the overview products have already been loaded.
    /// </summary>
    [ClearOnReset(null)]
    public bool ProductsInitialized { get; set; }

    private string _accountsDescription;

    /// <summary>
    /// Filled by GetDescription: a fetch-error text when the count failed, otherwise the none, one
    /// or formatted count text.
    /// </summary>
    [ClearOnReset("")]
    public string AccountsDescription
    {
        get => _accountsDescription;
        set => SetProperty(ref _accountsDescription, value);
    }
    
    private string _cardsDescription;

    [ClearOnReset("")]
    public string CardsDescription
    {
        get => _cardsDescription;
        set => SetProperty(ref _cardsDescription, value);
    }
    
    private string _investmentsDescription;

    [ClearOnReset("")]
    public string InvestmentsDescription
    {
        get => _investmentsDescription;
        set => SetProperty(ref _investmentsDescription, value);
    }
    
    private string _insurancesDescription;

    [ClearOnReset("")]
    public string InsurancesDescription
    {
        get => _insurancesDescription;
        set => SetProperty(ref _insurancesDescription, value);
    }
    
    private string _loansDescription;

    [ClearOnReset("")]
    public string LoansDescription
    {
        get => _loansDescription;
        set => SetProperty(ref _loansDescription, value);
    }

    private bool _productsCounting;

    /// <summary>
    /// True only while GetOverviewProducts is running. The finally block sets it back to false,
    /// even when the API call throws.
    /// </summary>
    [ClearOnReset(null)]
    public bool ProductsCounting
    {
        get => _productsCounting;
        set => SetProperty(ref _productsCounting, value);
    }

    private bool _productsAvailable;

    [ClearOnReset(null)]
    public bool ProductsAvailable
    {
        get => _productsAvailable;
        set => SetProperty(ref _productsAvailable, value);
    }
	
    private bool _accountsAvailable;

    /// <summary>
    /// Set to true only when the accounts count succeeded and is above zero. A failed count is
    /// treated as zero, so it stays false.
    /// </summary>
    [ClearOnReset(null)]
    public bool AccountsAvailable
    {
        get => _accountsAvailable;
        set => SetProperty(ref _accountsAvailable, value);
    }
	
    private bool _cardsAvailable;

    [ClearOnReset(null)]
    public bool CardsAvailable
    {
        get => _cardsAvailable;
        set => SetProperty(ref _cardsAvailable, value);
    }
	
    private bool _investmentsAvailable;

    [ClearOnReset(null)]
    public bool InvestmentsAvailable
    {
        get => _investmentsAvailable;
        set => SetProperty(ref _investmentsAvailable, value);
    }
	
    private bool _insurancesAvailable;

    [ClearOnReset(null)]
    public bool InsurancesAvailable
    {
        get => _insurancesAvailable;
        set => SetProperty(ref _insurancesAvailable, value);
    }
	
    private bool _loansAvailable;

    [ClearOnReset(null)]
    public bool LoansAvailable
    {
        get => _loansAvailable;
        set => SetProperty(ref _loansAvailable, value);
    }

    private bool _accountsBadge;

    [ClearOnReset(null)]
    public bool AccountsBadge
    {
        get => _accountsBadge;
        set => SetProperty(ref _accountsBadge, value);
    }
	
    private bool _cardsBadge;

    /// <summary>
    /// Mirrors IsCreditCardStatementAvailable from the overview badges response. It is the only
    /// badge flag that GetOverviewProducts assigns.
    /// </summary>
    [ClearOnReset(null)]
    public bool CardsBadge
    {
        get => _cardsBadge;
        set => SetProperty(ref _cardsBadge, value);
    }
	
    private bool _investmentsBadge;

    [ClearOnReset(null)]
    public bool InvestmentsBadge
    {
        get => _investmentsBadge;
        set => SetProperty(ref _investmentsBadge, value);
    }
	
    private bool _insurancesBadge;

    [ClearOnReset(null)]
    public bool InsurancesBadge
    {
        get => _insurancesBadge;
        set => SetProperty(ref _insurancesBadge, value);
    }
	
    private bool _loansBadge;

    [ClearOnReset(null)]
    public bool LoansBadge
    {
        get => _loansBadge;
        set => SetProperty(ref _loansBadge, value);
    }
	
    /// <summary>
    /// Gate for GetAnnouncements: while true, no fetch is made. OnCloseAnnouncement sets it to
    /// false before reloading.
    /// </summary>
    private bool _announcementsInitialized = false;

    /// <summary>
    /// Boolean to check if announcements are already initialized or not.
    /// </summary>
    [ClearOnReset(null)]
    public bool AnnouncementsInitialized
    {
        get => _announcementsInitialized;
        set => SetProperty(ref _announcementsInitialized, value);
    }
    
   
    /// <summary>
    /// Stays null until the first successful load. Each load replaces it with a new collection
    /// instead of changing the old one in place.
    /// </summary>
    private ObservableCollection<AnnouncementModel> _announcements;
    /// <summary>
    /// An Observable Collection with the Announcements
    /// </summary>
    public ObservableCollection<AnnouncementModel> Announcements
    {
        get => _announcements;
        set => SetProperty(ref _announcements, value);
    }
    
    /// <summary>
    /// Command for the selecting of an Announcement.
    /// </summary>
    public IAsyncRelayCommand<AnnouncementModel> SelectAnnouncementCommand { get; }
    
    /// <summary>
    /// Command for the closing of an Announcement.
    /// </summary>
    public IAsyncRelayCommand<AnnouncementModel> CloseAnnouncementCommand { get; }
    
    /// <summary>
    /// Command for the redirect to the accounts.
    /// </summary>
    public IAsyncRelayCommand ToAccountsCommand { get; }
    
    /// <summary>
    /// Command for the redirect to the cards.
    /// </summary>
    public IAsyncRelayCommand ToCardsCommand { get; }
    
    /// <summary>
    /// Command for the redirect to the investments.
    /// </summary>
    public IAsyncRelayCommand ToInvestmentsCommand { get; }
    
    /// <summary>
    /// Command for the redirect to the insurances.
    /// </summary>
    public IAsyncRelayCommand ToInsurancesCommand { get; }
    
    /// <summary>
    /// Command for the redirect to the loans.
    /// </summary>
    public IAsyncRelayCommand ToLoansCommand { get; }
	
    #endregion

    #region --- Constructor ---

    /// <summary>
    /// Stores the injected services and builds the commands. Each command runs one of the private
    /// handlers below.
    /// </summary>
    public ServicesViewModel(ICommunicationService communicationService, ILinkedAppService linkedAppService, IAppManager appManager, IUserAccountService userAccountService,
        Managers.ICommunicationManager communicationManager)
    {
        _communicationManager = communicationManager;
        // Set services and utilities.
        _communicationService = communicationService;
        _linkedAppService = linkedAppService;
        _userAccountService = userAccountService;
        _appManager = appManager;

        ToAccountsCommand = new AsyncRelayCommand(OnToAccounts);
        ToCardsCommand = new AsyncRelayCommand(OnToCards);
        ToInvestmentsCommand = new AsyncRelayCommand(OnToInvestments);
        ToInsurancesCommand = new AsyncRelayCommand(OnToInsurances);
        ToLoansCommand = new AsyncRelayCommand(OnToLoans);
        // These two generic commands get the tapped announcement as their parameter. A null
        // parameter is possible and OnSelectAnnouncement checks for it.
        SelectAnnouncementCommand = new AsyncRelayCommand<AnnouncementModel>(OnSelectAnnouncement);
        CloseAnnouncementCommand = new AsyncRelayCommand<AnnouncementModel>(OnCloseAnnouncement);
    }

    #endregion

    #region --- Overrides ---

    /// <summary>
    /// Logout is blocked before either load starts, and the finally block always unblocks it. Both
    /// loaders catch their own exceptions, so one failing does not stop the other from updating its
    /// properties.
    /// </summary>
    protected override async Task OnAppearingAsync()
    {
        try
        { 
            // Block logout while loading.
            InternalCommunicationUtil.Trigger(new BlockLogoutEvent());
            
            // Load the screen.
            await Task.WhenAll(GetOverviewProducts(), GetAnnouncements());
        }
        catch (Exception ex)
        {
            // Handle exception
            HandleException(ex);
        }
        finally
        {
            // Unblock logout.
            InternalCommunicationUtil.Trigger(new UnblockLogoutEvent());
        }
    }
    
    /// <summary>
    /// Reset function for when the user is going to be logged out.
    /// Every ViewModel that needs this function added, needs to call base.Reset() first!
    /// </summary>
    public override void Reset()
    {
        // Call the base reset function.
        base.Reset();
        
        // The null-conditional is needed because Announcements is null when Reset runs before any
        // announcements were loaded.
        Announcements?.Clear();
    }
    #endregion

    #region --- Private Methods ---


    /// <summary>
    /// This method allocates the correct action for the announcement
    /// </summary>
    private async Task OnSelectAnnouncement(AnnouncementModel? announcement)
    {
        // A null selection is ignored without starting the blocking wrapper.
        if (announcement == null ) return;

        // Start blocking view
        await ExecuteBlockingAsync(async () =>
        {
            try
            {
                // Picks the action from the runtime type of Target: a page route, an external URL,
                // or no target at all.
                switch (announcement.Target)
                {
                    // Page
                    case AnnouncementTargetPage page:
                        // The Shell navigation to the announcement's route is dispatched onto the
                        // view model's dispatcher.
                        await this.GetDispatcher().DispatchAsync(async () => await Shell.Current.GoToAsync(page.Page));
                        break;
                    // URL
                    case AnnouncementTargetUrl url:
                        // A blank URL is skipped, so no browser is opened for it.
                        if (!string.IsNullOrWhiteSpace(url.Url))
                            await Browser.OpenAsync(url.Url);
                        break;
                    // An announcement without a target is an article, shown in full on its own page.
                    case null when !string.IsNullOrEmpty(announcement.FullContent):
                        // The announcement is stored in the shared manager first, so it is already
                        // there when the detail route is pushed.
                        _communicationManager.SelectedAnnouncement = announcement;
                        await this.GetDispatcher().DispatchAsync(() => Shell.Current.GoToAsync("CommunicationArticleDetailPage"));
                        break;
                    // Any other target type does nothing, and so does a missing target with empty
                    // FullContent.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged, while the other handlers pass exceptions to
                // HandleException.
                LogHandler.LogException(ex);
            }
        });
    }
    
    /// <summary>
    /// This method fetches the new announcements and deletes the announcement
    /// </summary>
    private async Task OnCloseAnnouncement(AnnouncementModel announcement)
    {
        // Start blocking view
        await ExecuteBlockingAsync(async () =>
        {
            // With no HashedId there is nothing to delete, so the list is also left as it is.
            if (string.IsNullOrWhiteSpace(announcement.HashedId))
                return;

            try
            {
                // Delete announcement
                await _communicationService.DeleteAnnouncement(announcement.HashedId);

                //reset announcements
                AnnouncementsInitialized = false;
                // This reload fetches again only because the flag was cleared just above.
                // Otherwise GetAnnouncements would return without calling the service.
                await GetAnnouncements();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        });
    }
    
    /// <summary>
    /// This method redirects to accounts page
    /// </summary>
    private async Task OnToAccounts()
    {
        // Each tile handler pushes its list route inside ExecuteBlockingAsync, like the other
        // commands.
        await ExecuteBlockingAsync(async () =>
        {
            await Shell.Current.GoToAsync("AccountsListPage");
        });
    }
    
    /// <summary>
    /// This method redirects to cards page
    /// </summary>
    private async Task OnToCards()
    {
        await ExecuteBlockingAsync(async () =>
        {
            await Shell.Current.GoToAsync("CardsListPage");
        });
    }
    
    /// <summary>
    /// This method redirects to investments page
    /// </summary>
    private async Task OnToInvestments()
    {
        await ExecuteBlockingAsync(async () =>
        {
            await Shell.Current.GoToAsync("InvestmentsPage");
        });
    }
    
    /// <summary>
    /// This method redirects to insurances page
    /// </summary>
    private async Task OnToInsurances()
    {
        await ExecuteBlockingAsync(async () =>
        {
            // Insurances opens an external app instead of a Shell route. Nothing happens when the
            // response is null or the package name is blank.
            GetLinkedAppInfoResponse linkedApps = await _linkedAppService.GetLinkedApps();
            if (!string.IsNullOrWhiteSpace(linkedApps?.VerzekerenAtSelvezoPackageName))
                await _appManager.LaunchApp(linkedApps.VerzekerenAtSelvezoPackageName, true);
        });
    }

    /// <summary>
    /// This method redirects to loans page
    /// </summary>
    private async Task OnToLoans()
    {
        await ExecuteBlockingAsync(async () =>
        {
            await Shell.Current.GoToAsync("LoansListPage");
        });
    }

    /// <summary>
    /// Turns a count into a description. A null count means the fetch failed. For example, null
    /// gives error, 0 gives none, 1 gives one, and 4 gives string.Format(multiple, 4), which fills
    /// the multiple text's placeholder with 4.
    /// </summary>
    private static string GetDescription(int? count, string none, string one, string multiple, string error)
    {
        // Check if an error occured.
        if (!count.HasValue)
            return error;
        
        // Return correct description based on the count.
        switch (count.Value)
        {
            case 0:
                return none;
            case 1:
                return one;
            default:
                return string.Format(multiple, count);
        }
    }

    /// <summary>
    /// Runs once per initialized cycle. It fetches the counts and badges, then sets the description
    /// and availability for accounts, cards, investments and loans.
    /// </summary>
    private async Task GetOverviewProducts()
    {
        try
        {
            // Don't do anything if the overview products are already initialized.
            if (ProductsInitialized) return;
            // Turned on only after the initialized check, so a skipped call never touches this
            // flag.
            ProductsCounting = true;
            
            // Call API.
            ControllerResult<GetOverviewProductsResponse> productsResult = await _userAccountService.GetOverviewProducts();
            // The badges call starts only after the products call has finished, because the two
            // awaits run one after the other.
            ControllerResult<GetOverviewBadgesResponse> badgesResult = await _userAccountService.GetOverviewBadges();
            
            // Get responses.
            GetOverviewProductsResponse products = productsResult.Response;
            GetOverviewBadgesResponse badges = badgesResult.Response;

            // Update bindable properties.
            int? countAccounts = !products.IsCountAccountsSucces ? null : products.CountAccounts;
            // countAccounts is null when IsCountAccountsSucces is false. Example: a failed count
            // gives the fetch-error text and false availability, while a count of 3 gives the
            // formatted count text and true.
            AccountsDescription = GetDescription(countAccounts, AppResources.services_accounts_none, AppResources.services_accounts_one, AppResources.services_accounts_count, AppResources.services_accounts_fetch_error);
            AccountsAvailable = (countAccounts ?? 0) > 0;
            
            int? countCards = !products.IsCountCardsSucces ? null : products.CountCards;
            CardsDescription = GetDescription(countCards, AppResources.services_cards_none, AppResources.services_cards_one, AppResources.services_cards_count, AppResources.services_cards_fetch_error);
            CardsAvailable = (countCards ?? 0) > 0;
            CardsBadge = badges.IsCreditCardStatementAvailable;
            
            int? countInvestments = !products.IsCountInvestmentsSucces ? null : products.CountInvestments;
            InvestmentsDescription = GetDescription(countInvestments, AppResources.services_investments_none, AppResources.services_investments_one, AppResources.services_investments_count, AppResources.services_investments_fetch_error);
            InvestmentsAvailable = (countInvestments ?? 0) > 0;
            
            int? countLoans = !products.IsCountLoansSucces ? null : products.CountLoans;
            LoansDescription = GetDescription(countLoans, AppResources.services_loans_none, AppResources.services_loans_one, AppResources.services_loans_count, AppResources.services_loans_fetch_error);
            LoansAvailable = (countLoans ?? 0) > 0;
        }
        catch (Exception ex)
        {
            // Handle exception
            HandleException(ex);
        }
        finally
        {
            // Reset progress.
            ProductsInitialized = true;
            // ProductsInitialized is set even after a failure, so a failed load is not retried on
            // later appearances while the flag stays true.
            ProductsCounting = false;
        }
    }
    
    /// <summary>
    /// Replaces Announcements with the services-page announcements, but only while
    /// AnnouncementsInitialized is false.
    /// </summary>
    private async Task GetAnnouncements()
    {
        // Like the products loader, the finally block marks the load done even if the fetch threw,
        // so the next appearance does not try again.
        try
        {
            // Only load announcements if the current announcements have not been initalized
            if (!AnnouncementsInitialized)
            {
                // Get announcements
                IEnumerable<AnnouncementModel> allAnnouncements = await _communicationService.GetAnnouncements(AnnouncementDisplayPage.ServicesPage);
                    
                // Set announcements
                Announcements = new ObservableCollection<AnnouncementModel>(allAnnouncements);
            }
        }
        catch (Exception ex)
        {
            // Handle exception
            HandleException(ex);
        }
        finally
        {
            // Set announcements inalized
            AnnouncementsInitialized = true;
        }
    }

    #endregion
}
