/*
 * MAUI page code-behind whose XAML is compiled at build time and loaded when the page is
 * constructed.
 */
using Microsoft.Maui.Controls.Internals;

namespace MobileApp.Shared.Views.Phone.BankSwitch;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BankSwitchAccountNumberPage : BaseContentPage
{
    #region -- Public constructor --

    public BankSwitchAccountNumberPage()
    {
        // Builds the controls declared in the page's XAML; named elements stay unset until this
        // runs.
        InitializeComponent();
    }

    #endregion
}
