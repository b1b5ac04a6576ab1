using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountDetailActionRecurringTransferDetailPage : BaseContentPage
{
   
}
