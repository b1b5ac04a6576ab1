/*
 * Page code-behind deriving from BaseContentPage whose constructor only builds the XAML-declared
 * view.
 */
namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions.CreditCard;

public partial class CreditCardStatementsPage : BaseContentPage
{
	public CreditCardStatementsPage()
	{
		InitializeComponent();
	}
}
