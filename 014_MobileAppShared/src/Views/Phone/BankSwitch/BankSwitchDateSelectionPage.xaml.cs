/*
 * Phone page that only builds its XAML-declared layout when it is constructed.
 */
using MobileApp.Shared.ViewModels.BankSwitch;

namespace MobileApp.Shared.Views.Phone.BankSwitch;

public partial class BankSwitchDateSelectionPage : BaseContentPage
{
    public BankSwitchDateSelectionPage()
    {
        InitializeComponent();
    }
}
