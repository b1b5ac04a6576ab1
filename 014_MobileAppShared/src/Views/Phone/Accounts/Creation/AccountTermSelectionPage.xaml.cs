/*
 * Phone page, based on BaseContentPage, whose constructor builds the layout declared in its XAML.
 */
using MobileApp.Shared.ViewModels.Accounts.Creation;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

public partial class AccountTermSelectionPage : BaseContentPage
{
    public AccountTermSelectionPage()
    {
        InitializeComponent();
    }
}
