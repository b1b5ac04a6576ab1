/*
 * Shows the PSD2 account screen and binds it to a Psd2AccountViewModel. The two-argument
 * constructor passes an identifier and consent id to that view model, and the back button defers
 * to it.
 */
using MobileApp.Shared.ViewModels;
using MobileApp.Shared.ViewModels.PSD2;

namespace MobileApp.Shared.Views.Phone.PSD2;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PSD2AccountPage : BaseContentPage
{
    #region PROPERTIES
    public override string ViewModelName => nameof(Psd2AccountViewModel);
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// Opened by route (LoginManager): the identifier and consent id come as query parameters.
    /// </summary>
    public PSD2AccountPage() => InitializeComponent();

    public PSD2AccountPage(string xs2aIdentifier, int consentId)
    {
        InitializeComponent();

        // If BindingContext is not a Psd2AccountViewModel after InitializeComponent, both
        // arguments are ignored.
        if (BindingContext is Psd2AccountViewModel model)
        {
            model.PSD2Manager.XS2AIdentifier = xs2aIdentifier;
            model.ConsentId = consentId;
        }
    }
    #endregion

    #region METHODS
    protected override bool OnBackButtonPressed()
    {
        // Returns false when no such view model is bound, so default back navigation proceeds.
        return (BindingContext is Psd2AccountViewModel model) && model.OnBackButtonPressed();
    }
    #endregion
}
