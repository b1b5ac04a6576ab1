/*
 * Two Bancontact payment pages. The card selection page rebuilds its list from the payment
 * manager's cards on each appearance and after balances are hidden, placing a heading label before
 * the cards. A tapped card is stored on the payment manager, and then the payment is signed. The
 * failure page keeps an error text that falls back to a default. Both of its exits stop the
 * Bancontact session before navigating away.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Views.Phone.Bancontact;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;

namespace MobileApp.Shared.ViewModels.Bancontact;

/// <summary>
/// Paying a Bancontact payment: the cards to pay with (their balances shown once signed
/// for); choosing a card signs the payment with it.
/// </summary>
public class BancontactCardSelectionViewModel : BaseViewModel
{
    private List<object> _items;
    private object _selectedItem;

    public BancontactCardSelectionViewModel(IBancontactManager bancontactManager)
    {
        BancontactManager = bancontactManager;
        SelectItemCommand = new AsyncRelayCommand(OnSelectItem);
        // Showing balances is left to the payment manager, which is given this page's type.
        ShowBalancesCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => BancontactManager.PaymentManager.ShowBalances(typeof(BancontactCardSelectionPage))));
        HideBalancesCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            await BancontactManager.PaymentManager.HideBalances();
            // The list is rebuilt from the manager's cards after hiding, so the page reflects the
            // state that hiding left.
            LoadItems();
        }));
    }

    public IBancontactManager BancontactManager { get; }

    /// <summary>
    /// A heading and the cards; null while there are none yet.
    /// </summary>
    public List<object> Items
    {
        get => _items;
        set => SetProperty(ref _items, value);
    }

    public object SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    public IAsyncRelayCommand SelectItemCommand { get; }

    public IAsyncRelayCommand ShowBalancesCommand { get; }

    public IAsyncRelayCommand HideBalancesCommand { get; }

    protected override Task OnAppearingAsync()
    {
        LoadItems();
        return Task.CompletedTask;
    }

    private void LoadItems()
    {
        // A null card list counts as empty. With three cards, Items holds four entries: the label,
        // then the cards in order. With no cards, Items is null rather than a list holding only
        // the heading.
        var cards = BancontactManager.PaymentManager.Cards?.ToList() ?? [];
        Items = cards.Count == 0 ? null : [new ListLabel(AppResources.bancontact_select_card_to_pay_with), .. cards];
    }

    private Task OnSelectItem()
    {
        // Taps on the heading label, or a null selection, do nothing; only a card proceeds.
        if (SelectedItem is not MobilePaymentCardModel card)
        {
            return Task.CompletedTask;
        }

        // The selection is reset first, so tapping the same card again later is a change that
        // fires the command once more.
        SelectedItem = null;
        BancontactManager.PaymentManager.SelectedCard = card;
        // The chosen card is already on the payment manager when signing starts, and signing runs
        // blocking.
        return ExecuteBlockingAsync(() => BancontactManager.SignPayment());
    }
}

/// <summary>
/// A Bancontact payment failed: why, the bank's status page, the app's overview, or closing (which
/// cancels the payment under way).
/// </summary>
public class BancontactFailureViewModel : BaseViewModel
{
    /// <summary>
    /// Starts with the generic failure text. The setter turns null back into it, so the message is
    /// never null.
    /// </summary>
    private string _errorMessage = AppResources.bancontact_payment_failed_info;

    public BancontactFailureViewModel(IPaymentManager paymentManager)
    {
        CloseCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            await paymentManager.StopBancontactSession();
            await Shell.Current.Navigation.PopToRootAsync();
        }));
        GoToCustomerZoneCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            await paymentManager.StopBancontactSession();
            // Logged-in users go to the services route and others to the login route. Both are
            // absolute Shell routes, so the current stack is replaced.
            await Shell.Current.GoToAsync(paymentManager.IsUserLoggedIn ? "///ServicesPage" : "///LoginPageGalvelio");
        }));
        ViewStatusPageCommand = new AsyncRelayCommand(() => Browser.Default.OpenAsync(AppResources.general_status_page_url));
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value ?? AppResources.bancontact_payment_failed_info);
    }

    public IAsyncRelayCommand CloseCommand { get; }

    public IAsyncRelayCommand GoToCustomerZoneCommand { get; }

    public IAsyncRelayCommand ViewStatusPageCommand { get; }
}
