namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

using MobileApp.Shared.ViewModels.Accounts.Details.Actions.RecurringTransfers;

using QueryPropertyAttribute = Microsoft.Maui.Controls.QueryPropertyAttribute;

[QueryProperty(nameof(IsSingleBankAccount), "isSingleBankAccount")]
public partial class AccountDetailActionRecurringTransferListPage : BaseContentPage
{
    /// <summary>
    ///     Initializes a new instance of the
    ///     <see cref="AccountDetailActionRecurringTransferListPage" />
    ///     class.
    /// </summary>
    public AccountDetailActionRecurringTransferListPage()
    {
        InitializeComponent();
    }

    /// <summary>
    ///     Gets or sets a value indicating whether this is a single
    ///     bank account.
    /// </summary>
    /// <value>True if this is a single bank account,
    /// false otherwise.</value>
    public bool IsSingleBankAccount
    {
        // Setter
        set
        {
            // Write-only: the value is kept only on the view model. If the binding context is not
            // yet this view model when Shell applies the query, the value is dropped.
            if (BindingContext is AccountDetailActionRecurringTransferListViewModel
                viewModel)
            {
                viewModel.IsSingleBankAccount = value;
            }
        }
    }
}
