using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.DirectDebit;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountDetailActionDirectDebitDetailPage : BaseContentPage
{
}
