/*
 * Code-behind for a MAUI page that loads its compiled XAML and passes false to an extension call
 * on the details block whenever the page appears.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Extensions;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.DirectDebit;

[XamlCompilation(XamlCompilationOptions.Compile)]

public partial class AccountDetailActionDirectDebitOverviewPage : BaseContentPage
{
    public AccountDetailActionDirectDebitOverviewPage()
    {
        InitializeComponent();


    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // This runs in OnAppearing rather than the constructor, so it repeats each time the user
        // returns to the page.
        DetailsBlock.AddSemanticPropertyDescription(false);
    }
}
