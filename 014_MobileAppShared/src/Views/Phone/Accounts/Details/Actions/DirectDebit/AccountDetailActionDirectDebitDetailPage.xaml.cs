
/*
 * Code-behind for a XAML page whose constructor only loads the page's markup.
 */
namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.DirectDebit;

public partial class AccountDetailActionDirectDebitDetailPage : BaseContentPage
{
    public AccountDetailActionDirectDebitDetailPage() {
        // Creates the controls declared in XAML, which cannot be used before this call.
        this.InitializeComponent();
    }
}
