using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

/// <summary>
/// The page for the account detail action recurring transfer end page for phone.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountDetailActionRecurringTransferEndPage : BaseContentPage
{
    public AccountDetailActionRecurringTransferEndPage()
    {
        // Builds the compiled XAML; its bindings expect an
        // AccountDetailActionRecurringTransferEndViewModel as binding context.
        InitializeComponent();
    }
}
