/*
 * Post-logout page that takes the "message" navigation query parameter and passes it to its logout
 * view model.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Logout;

[XamlCompilation(XamlCompilationOptions.Compile)]
[QueryProperty(nameof(Message), "message")]
public partial class LogoutLandingPage
{
    protected override bool UseSafeArea => false;

    public LogoutLandingPage()
    {
        InitializeComponent();
    }

    public string Message
    {
        set
        {
            // If the binding context is not yet set or is another type, the message is dropped.
            if (BindingContext is ViewModels.Logout.LogoutLandingViewModel model)
            {
                model.Message = value;
            }
        }
    }
}
