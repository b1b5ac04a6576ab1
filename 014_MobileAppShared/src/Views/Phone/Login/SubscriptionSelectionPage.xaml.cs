/*
 * Phone page that loads its compiled XAML layout and keeps the back button from leaving it.
 */
using MobileApp.Shared.ViewModels.Login;

namespace MobileApp.Shared.Views.Phone.Login;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SubscriptionSelectionPage : BaseContentPage
{
    public SubscriptionSelectionPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Returning true marks the press as handled, so the page is not popped.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        // Prevent back navigation
        return true;
    }
}
