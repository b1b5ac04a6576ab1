/*
 * Recolours the account panel's labels whenever its binding context changes: primary text colour
 * for an active account, secondary for an inactive one.
 */
using MobileApp.Shared.Common;
using MobileApp.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountPanel : ContentView
    {
        public AccountPanel()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A string context leaves the colours as they are; any other value, including null,
            // gets recoloured.
            if (!(BindingContext is string))
            {
                var acct = BindingContext as SwitchAccountModel;
                // Defaults to active, so a non-account context gets the primary colour.
                var isActive = true;

                if (acct != null)
                    isActive = acct.IsActive;

                var labelColor = isActive ? Color.FromHex(Settings.Colours.PrimaryText) : Color.FromHex(Settings.Colours.SecondaryText);
                accountDisplay.TextColor = labelColor;
                address.TextColor = labelColor;
                balanceAmount.TextColor = labelColor;
                balanceLabel.TextColor = labelColor;
                balanceSign.TextColor = labelColor;
            }
        }
    }
}
