using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using QuaroNo.Interfaces;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace MobileApp.Shared.ViewModels.Main;

/// <summary>
/// A list of the user's products opened from the products tab: loaded once per session by its
/// manager; a failed load shows the general error in the page's message bar; choosing an item
/// opens its detail page.
/// </summary>
public abstract class ProductListViewModel : BaseViewModel
{
    private bool _isFetching;

    protected ProductListViewModel()
    {
        SelectCommand = new AsyncRelayCommand<object>(OnSelect);
    }

    public bool IsFetching
    {
        get => _isFetching;
        private set => SetProperty(ref _isFetching, value);
    }

    public abstract IEnumerable<IListItem> Items { get; }

    /// <summary>
    /// What the empty list says.
    /// </summary>
    public abstract string EmptyText { get; }

    public IAsyncRelayCommand<object> SelectCommand { get; }

    protected abstract bool Initialized { get; }

    protected abstract Task Init();

    /// <summary>
    /// The route of the item's detail page, after the manager was told the choice; null when the
    /// item has none.
    /// </summary>
    protected abstract string Select(object item);

    protected override async Task OnAppearingAsync()
    {
        if (Initialized)
        {
            return;
        }

        IsFetching = true;
        try
        {
            await Init();
            MessageHandler.Hide();
        }
        catch (Exception exception)
        {
            LogHandler.LogException(exception);
            MessageHandler.Show(AppResources.general_oops, AppResources.general_technical_difficulties, MessageWidgetType.ERROR);
        }
        finally
        {
            IsFetching = false;
            OnPropertyChanged(nameof(Items));
        }
    }

    private Task OnSelect(object item)
    {
        var route = item == null ? null : Select(item);
        return route == null ? Task.CompletedTask : ExecuteBlockingAsync(() => Shell.Current.GoToAsync(route));
    }
}

/// <summary>
/// The accounts.
/// </summary>
public class AccountsListViewModel(IAccountManager accountManager, IAccountDetailManager accountDetailManager) : ProductListViewModel
{
    public override IEnumerable<IListItem> Items => accountManager.AccountListItems;

    public override string EmptyText => AppResources.empty_state_accounts;

    protected override bool Initialized => accountManager.Initialized;

    protected override Task Init() => accountManager.Init();

    protected override string Select(object item)
    {
        if (item is not SelectableListItem<BankAccountModel> account)
        {
            return null;
        }

        accountDetailManager.SelectedAccount = account.Item;
        return "AccountDetailActionBankAccountDetailsPage";
    }
}

/// <summary>
/// The cards.
/// </summary>
public class CardsListViewModel(ICardManager cardManager) : ProductListViewModel
{
    public override IEnumerable<IListItem> Items => cardManager.Cards;

    public override string EmptyText => AppResources.empty_state_cards;

    protected override bool Initialized => cardManager.Initialized;

    protected override Task Init() => cardManager.Init();

    protected override string Select(object item)
    {
        if (item is not CardInfoModel card)
        {
            return null;
        }

        cardManager.SelectedCard = card;
        return "CardDetailPage";
    }
}

/// <summary>
/// The investment accounts and portfolios, and the way to the investment app.
/// </summary>
public class InvestmentsViewModel(IInvestmentManager investmentManager) : ProductListViewModel
{
    private bool _initialized;

    public IInvestmentManager InvestmentManager { get; } = investmentManager;

    public override IEnumerable<IListItem> Items => InvestmentManager.Investments;

    public override string EmptyText => AppResources.empty_state_investments;

    protected override bool Initialized => _initialized;

    protected override async Task Init()
    {
        await InvestmentManager.Init();
        _initialized = true;
    }

    public override void Reset()
    {
        base.Reset();
        _initialized = false;
    }

    protected override string Select(object item)
    {
        switch (item)
        {
            case SelectableListItem<InvestmentBankAccountInfoModel> account:
                InvestmentManager.SelectedInvestmentAccount = account.Item;
                return "InvestmentAccountDetailPage";
            case SelectableListItem<PortfolioInfoModel> portfolio:
                InvestmentManager.SelectedPortfolio = portfolio.Item;
                // The holdings page shows the holdings of the portfolio's investment account.
                InvestmentManager.SelectedInvestmentAccount = InvestmentManager.Investments.OfType<SelectableListItem<InvestmentBankAccountInfoModel>>()
                    .Select(account => account.Item).FirstOrDefault(account => account.InvestmentHashedId == portfolio.Item.HashedId);
                return "InvestmentAccountHoldingsPage";
            default:
                return null;
        }
    }
}
