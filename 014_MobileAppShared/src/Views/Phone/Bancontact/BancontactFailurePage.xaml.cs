/*
 * Shows a payment-failure page that takes its error text from the navigation query key
 * "bancontactErrorMessage", passes it to its view model, and blocks the back button.
 */
using MobileApp.Shared.ViewModels.Bancontact;

namespace MobileApp.Shared.Views.Phone.Bancontact;

[XamlCompilation(XamlCompilationOptions.Compile)]
[QueryProperty(nameof(ErrorMessage), "bancontactErrorMessage")]
public partial class BancontactFailurePage : BaseContentPage
{
    public BancontactFailurePage()
    {
        InitializeComponent();
    }

    public string? ErrorMessage
    {
        set
        {
            // The message is dropped if the binding context is not a BancontactFailureViewModel.
            if (BindingContext is BancontactFailureViewModel vm)
            {
                vm.ErrorMessage = value;
            }
        }
    }

    /// <summary>
    /// Returning true marks the back press as handled, so the page stays open.
    /// </summary>
    protected override bool OnBackButtonPressed() => true;
}
