/*
 * A XAML-compiled content page whose only added behaviour is ignoring the hardware back button.
 */
namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions.CreditCard;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CreditCardLimitValidationPage : BaseContentPage
{
    public CreditCardLimitValidationPage()
    {
        this.InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the press as handled, so MAUI does not pop this page.
        return true;
    }
}
