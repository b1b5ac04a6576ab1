/*
 * Takes a sign method configuration passed as the "configuration" navigation query parameter and
 * passes it to the page's view model.
 */
using MobileApp.Shared.Models.ScaSigning;
using MobileApp.Shared.ViewModels.ScaSigning;
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.ScaSigning;

[XamlCompilation(XamlCompilationOptions.Compile)]
[QueryProperty(nameof(Configuration), "configuration")]
public partial class SignMethodSelectionPage : BaseContentPage
{
    public SignMethodSelectionPage()
    {
        InitializeComponent();
    }

    public SignMethodConfiguration Configuration
    {
        set
        {
            // The value is silently dropped unless the binding context is already a
            // SignMethodSelectionViewModel when the query is applied.
            if (BindingContext is SignMethodSelectionViewModel viewModel)
            {
                viewModel.SignMethodConfiguration = value;
            }
        }
    }
}
