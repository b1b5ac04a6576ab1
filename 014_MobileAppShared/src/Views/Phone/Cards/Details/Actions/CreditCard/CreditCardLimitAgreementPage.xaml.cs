/*
 * Code-behind for a MAUI page based on BaseContentPage, with its XAML compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions.CreditCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CreditCardLimitAgreementPage : BaseContentPage
{
    public CreditCardLimitAgreementPage()
    {
        // Builds the controls declared in XAML; they cannot be used before this call.
        InitializeComponent();
    }
}
