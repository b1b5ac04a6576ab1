/*
 * Compiled XAML page whose code-behind only loads its markup, adding no logic.
 */
namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions.CreditCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CreditCardLimitSelectionPage : BaseContentPage
{
	public CreditCardLimitSelectionPage()
	{
		// Builds the controls declared in the page's XAML markup.
		InitializeComponent();
	}
}
