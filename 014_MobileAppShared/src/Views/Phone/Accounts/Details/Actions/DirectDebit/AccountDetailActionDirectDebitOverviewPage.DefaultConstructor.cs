/*
 * Gives the XAML-compiled page a parameterless constructor that builds its visual tree from the
 * compiled markup.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.DirectDebit;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.DirectDebit;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountDetailActionDirectDebitOverviewPage : BaseContentPage
{
    public AccountDetailActionDirectDebitOverviewPage()
    {
        // Named elements from the markup stay null until this call assigns them.
        InitializeComponent();
    }
}
