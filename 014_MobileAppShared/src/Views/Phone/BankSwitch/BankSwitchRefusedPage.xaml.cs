/*
 * Phone page code-behind whose constructor builds its layout from XAML.
 */
using MobileApp.Shared.ViewModels.BankSwitch;

namespace MobileApp.Shared.Views.Phone.BankSwitch;

public partial class BankSwitchRefusedPage : BaseContentPage
{
    public BankSwitchRefusedPage()
    {
        // Must run before any XAML-named element is used.
        InitializeComponent();
    }
}
