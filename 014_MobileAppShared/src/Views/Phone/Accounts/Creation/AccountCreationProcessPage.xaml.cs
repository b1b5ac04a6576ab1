/*
 * A compiled XAML page that sets the screen-reader order of two labels and keeps the user on the
 * page when back is pressed.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountCreationProcessPage : BaseContentPage
    {
        public AccountCreationProcessPage()
        {
            InitializeComponent();

            // Screen readers visit ProcessLabel before TitleLabel; this must run after
            // InitializeComponent, which creates both labels.
            this.AccessibilityOrder.ViewOrder = new List<View>
            {
                ProcessLabel,
                TitleLabel
            };
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page is not popped.
            return true;
        }
    }
}
