/*
 * Takes the "signType" and "errorMessage" navigation query values for the itsme signing failure
 * page and passes them to its ItsmeSignFailedViewModel. Both properties are write-only and act
 * only when the binding context is already that view model; a value that arrives earlier is
 * dropped.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.ViewModels.ScaSigning;
using QuaroNo.Response;

namespace MobileApp.Shared.Views.Phone.ScaSigning;

[XamlCompilation(XamlCompilationOptions.Compile)]
[QueryProperty(nameof(Type), "signType")]
[QueryProperty(nameof(ErrorMessage), "errorMessage")]
public partial class ItsmeSignFailedPage : BaseContentPage
{
    public ItsmeSignFailedPage()
    {
        // Builds the XAML-declared UI, which is compiled ahead of time because of the
        // XamlCompilation attribute.
        this.InitializeComponent();
    }
    
    //QueryProperty
    public ScaSignType Type
    {
        set 
        {
            if (this.BindingContext is ItsmeSignFailedViewModel bc)
                bc.SignType = value;
        }
    }

    /// <summary>
    /// Typed as object so that navigation can pass either a ready MessageModel or plain text; any
    /// other type gets the generic itsme failure text.
    /// </summary>
    public object ErrorMessage
    {
        set
        {
            // A null message is replaced by a default inline warning, so the page always shows
            // some error text; a plain text becomes that warning's text.
            if (this.BindingContext is ItsmeSignFailedViewModel bc)
                bc.ErrorMessage = value as MessageModel ?? new MessageModel()
                {
                    DisplayType = MessageDisplayType.INLINE_TEXT,
                    Type = MessageWidgetType.WARNING,
                    Title = Localization.AppResources.authentication_sca_signing_failed,
                    Text = value as string ?? Localization.AppResources.authentication_sca_signing_failed_itsme
                };
        }
    }
}
