
/*
 * Loads the validation page's XAML layout and stops the hardware back button from leaving the
 * page.
 */
namespace MobileApp.Shared.Views.Phone.Cards.NewCreditCard
{
    public partial class NewCreditCardValidationPage : BaseContentPage
    {
        public NewCreditCardValidationPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the page stays on screen.
            return true;
        }
    }
}
