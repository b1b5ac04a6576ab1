/*
 * Code-behind for a XAML page whose constructor only loads the markup-defined view.
 */
namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers
{
    public partial class AccountDetailActionRecurringTransferFrequencyPage : BaseContentPage
    {
        public AccountDetailActionRecurringTransferFrequencyPage()
        {
            // Named controls from the XAML stay null until this call loads them.
            InitializeComponent();
        }
    }
}
