/*
 * Each time the page appears, it refreshes its card detail view model by setting whether the
 * selected card's limit can be changed, then telling the card action commands to re-check whether
 * they can run.
 */
using MobileApp.Shared.ViewModels.Cards.Details;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace MobileApp.Shared.Views.Phone.Cards.Details;

public partial class CardDetailPage : BaseContentPage
{
    public CardDetailPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (BindingContext is CardDetailViewModel viewModel)
        {
            // Comparing to true makes a missing manager, card or flag count as false.
            viewModel.HasExpenseStates = viewModel.CardManager?.SelectedCard?.IsLimitModifiable == true;
            SetColumnCount();
            viewModel.ExpensesStatesCommand?.NotifyCanExecuteChanged();
        }
    }

    private void SetColumnCount()
    {
        // Does nothing when no card is selected.
        if (BindingContext is CardDetailViewModel viewModel && viewModel.CardManager?.SelectedCard != null)
        {
            viewModel.LimitsCommand?.NotifyCanExecuteChanged();

            viewModel.InternationalUseCommand?.NotifyCanExecuteChanged();

            viewModel.ReplaceCardCommand?.NotifyCanExecuteChanged();

            viewModel.RequestNewPinCommand?.NotifyCanExecuteChanged();
        }
    }
}
