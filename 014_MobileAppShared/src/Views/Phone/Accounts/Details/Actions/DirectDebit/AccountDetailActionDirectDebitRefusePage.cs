/*
 * A page built on the shared base content page, set up only by component initialization in its
 * constructor.
 */
namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.DirectDebit;

/// <summary>
/// AccountDetailActionDirectDebitRefusePage
/// </summary>
public partial class AccountDetailActionDirectDebitRefusePage : global::MobileApp.Shared.Views.BaseContentPage
{
    /// <summary>
    ///  
    /// AccountDetailActionDirectDebitRefusePage
    ///  
    /// </summary>
    public AccountDetailActionDirectDebitRefusePage()
    {
        // Builds the page's elements, so it must run before any of them are used.
        InitializeComponent();
    }
}
