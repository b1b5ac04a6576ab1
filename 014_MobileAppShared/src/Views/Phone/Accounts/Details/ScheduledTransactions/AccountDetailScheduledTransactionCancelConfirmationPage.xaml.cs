/*
 * Code-behind for a compiled XAML page that builds its layout from markup and tells its base page
 * not to use the safe area.
 */
namespace MobileApp.Shared.Views.Phone.Accounts.Details.ScheduledTransactions;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountDetailScheduledTransactionCancelConfirmationPage : BaseContentPage
{
    #region Properties
    protected override bool UseSafeArea => false;
    #endregion

    #region Constructors
    public AccountDetailScheduledTransactionCancelConfirmationPage()
    {
        // Builds the controls declared in the page's XAML, so any named elements exist only after
        // this call.
        InitializeComponent();
    }
    #endregion
}
