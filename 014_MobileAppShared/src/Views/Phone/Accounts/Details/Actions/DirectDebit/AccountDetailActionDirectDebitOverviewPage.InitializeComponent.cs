/*
 * Builds the direct debit overview page as a scroll view of plain labels bound to the selected
 * direct debit, stacked in DetailsBlock above a sign button.
 */
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.DirectDebit;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.DirectDebit;

public partial class AccountDetailActionDirectDebitOverviewPage : BaseContentPage
{
    /// <summary>
    /// Hands the view model to the base page before any bindings are built.
    /// </summary>
    public AccountDetailActionDirectDebitOverviewPage(AccountDetailActionDirectDebitOverviewViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// The typed lambda bindings resolve paths at compile time; "{0:d}" and "{0:t}" split one
    /// timestamp into date and time.
    /// </summary>
    private VerticalStackLayout DetailsBlock;

    /// <summary>
    /// Unlike the labels, the button uses string-path bindings: its text shows
    /// DirectDebitManager.Type and its command is StartSignCommand.
    /// </summary>
    private void InitializeComponent()
    {
        var bankAccountNameLabel = new Label();
        bankAccountNameLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.SelectedDirectDebit.BankAccount.Name);

        var fromDescriptionLabel = new Label();
        fromDescriptionLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.FromDescription);

        var creditorNameLabel = new Label();
        creditorNameLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.SelectedDirectDebit.Creditor.Name);

        var creationDateLabel = new Label();
        creationDateLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.SelectedDirectDebit.CreationDate, stringFormat: "{0:d}");

        var refusalStatusLabel = new Label();
        refusalStatusLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.SelectedDirectDebit.RefusalStatus);

        var lastRefusalUpdateDateLabel = new Label();
        lastRefusalUpdateDateLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.SelectedDirectDebit.LastRefusalUpdateDate, stringFormat: "{0:d}");

        var lastRefusalUpdateTimeLabel = new Label();
        lastRefusalUpdateTimeLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.SelectedDirectDebit.LastRefusalUpdateDate, stringFormat: "{0:t}");

        var statusLabel = new Label();
        statusLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.SelectedDirectDebit.Status);

        var lastStatusUpdateDateLabel = new Label();
        lastStatusUpdateDateLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.SelectedDirectDebit.LastStatusUpdateDate, stringFormat: "{0:d}");

        var lastStatusUpdateTimeLabel = new Label();
        lastStatusUpdateTimeLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.SelectedDirectDebit.LastStatusUpdateDate, stringFormat: "{0:t}");

        var numberLabel = new Label();
        numberLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.SelectedDirectDebit.Number);

        var creditorNumberLabel = new Label();
        creditorNumberLabel.SetBinding(Label.TextProperty, static (AccountDetailActionDirectDebitOverviewViewModel vm) => vm.DirectDebitManager.SelectedDirectDebit.Creditor.Number);

        var signButton = new Button();
        signButton.SetBinding(Button.TextProperty, new Binding("DirectDebitManager.Type"));
        signButton.SetBinding(Button.CommandProperty, nameof(AccountDetailActionDirectDebitOverviewViewModel.StartSignCommand));
        Content = new ScrollView
        {
            Content = DetailsBlock = new VerticalStackLayout
            {
                Children =
                {
                    bankAccountNameLabel,
                    fromDescriptionLabel,
                    creditorNameLabel,
                    creationDateLabel,
                    refusalStatusLabel,
                    lastRefusalUpdateDateLabel,
                    lastRefusalUpdateTimeLabel,
                    statusLabel,
                    lastStatusUpdateDateLabel,
                    lastStatusUpdateTimeLabel,
                    numberLabel,
                    creditorNumberLabel,
                    signButton
                }
            }
        };
    }
}
