/*
 * Lists the cards of the selected account and sends a tap either to the card detail or to the
 * new-card flow. OnAppearingAsync fetches the cards by the account's IBAN, with IsFetching set
 * around the call, and replaces an empty result with a single empty-state item. Select reads and
 * then clears SelectedItem; for a card it stores it in the card manager for the detail page, and
 * for a NewCardInfo item it runs the item's command. Requesting a new card resets the shared
 * new-card manager and hands it the account before navigating.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Card;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.ViewModels.Accounts.Details.Actions.Cards;

/// <summary>
/// The cards of the chosen account; one opens its detail, and a new card can be asked where the account allows it.
/// </summary>
public class AccountDetailActionCardsListViewModel : BaseViewModel
{
    private readonly ICardService _cardService;
    private readonly IAccountDetailManager _accountDetailManager;
    private readonly ICardManager _cardManager;
    private List<IListItem> _items;
    private object _selectedItem;
    private bool _isFetching;

    public AccountDetailActionCardsListViewModel(ICardService cardService, IAccountDetailManager accountDetailManager, ICardManager cardManager, INewCardAndPinManager newCardAndPinManager)
    {
        _cardService = cardService;
        _accountDetailManager = accountDetailManager;
        _cardManager = cardManager;
        ConfirmSelectedItemCommand = new AsyncRelayCommand(Select);
        // Does nothing unless CanRequestNewCard is true. The manager is reset before the account
        // is set, so the account assigned here is not cleared by the reset.
        RequestNewCardCommand = new AsyncRelayCommand(() => !CanRequestNewCard ? Task.CompletedTask : ExecuteBlockingAsync(async () =>
        {
            newCardAndPinManager.Reset();
            newCardAndPinManager.Account = _accountDetailManager.SelectedAccount;
            await Shell.Current.GoToAsync("NewCardTypeSelectionPage");
        }));
    }

    public List<IListItem> Items
    {
        get => _items;
        private set => SetProperty(ref _items, value);
    }

    public object SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    public bool IsFetching
    {
        get => _isFetching;
        private set => SetProperty(ref _isFetching, value);
    }

    /// <summary>
    /// True when the account grants either the debit card or the credit card request right. No
    /// account, or no rights list, gives false.
    /// </summary>
    public bool CanRequestNewCard => _accountDetailManager.SelectedAccount?.AccessRights?.Any(right => right is BankAccountAccessRight.RequestNewCard or BankAccountAccessRight.RequestNewCreditCard) == true;

    public IAsyncRelayCommand ConfirmSelectedItemCommand { get; }
    public IAsyncRelayCommand RequestNewCardCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        // Raised on each appearance, since the selected account may have changed while the page
        // was away.
        OnPropertyChanged(nameof(CanRequestNewCard));
        SelectedItem = null;
        IsFetching = true;
        try
        {
            // A null result counts as no cards and leads to the empty-state item. On an exception
            // Items keeps its previous value, and IsFetching is still reset in finally.
            var cards = (await _cardService.GetCards(_accountDetailManager.SelectedAccount?.BankAccountNumberIban) ?? []).Cast<IListItem>().ToList();
            Items = cards.Count > 0 ? cards : [new EmptyListState(AppResources.empty_state_cards)];
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
        finally
        {
            IsFetching = false;
        }
    }

    private Task Select()
    {
        // Cleared before acting, so a later tap on the same row sets it again.
        var item = SelectedItem;
        SelectedItem = null;
        switch (item)
        {
            case CardInfoModel card:
                _cardManager.SelectedCard = card;
                return ExecuteBlockingAsync(() => Shell.Current.GoToAsync("CardDetailPage"));
            // A NewCardInfo row is acted on only when it carries a command. Any other item,
            // including the empty state, does nothing.
            case NewCardInfo { Command: { } command }:
                command.Execute(null);
                return Task.CompletedTask;
            default:
                return Task.CompletedTask;
        }
    }
}
