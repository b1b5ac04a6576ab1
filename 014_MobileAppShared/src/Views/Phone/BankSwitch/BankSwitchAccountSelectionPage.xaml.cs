/*
 * Phone page whose code-behind only builds the layout declared in its XAML.
 */
using MobileApp.Shared.ViewModels.BankSwitch;

namespace MobileApp.Shared.Views.Phone.BankSwitch;

public partial class BankSwitchAccountSelectionPage : BaseContentPage
{
    public BankSwitchAccountSelectionPage()
    {
        InitializeComponent();
    }
}
