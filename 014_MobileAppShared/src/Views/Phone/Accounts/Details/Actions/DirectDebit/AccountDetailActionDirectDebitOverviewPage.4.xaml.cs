using MobileApp.Shared.ViewModels.Accounts.Details.Actions.DirectDebit;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.DirectDebit;

public partial class AccountDetailActionDirectDebitOverviewPage : BaseContentPage
{
}
