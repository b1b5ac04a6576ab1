using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.ViewModels.Authentication;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;

namespace MobileApp.Shared.Views.Phone.Authentication;

[QueryProperty("Title", "title")]
[QueryProperty("Info", "info")]
[QueryProperty("InfoControlMessage", "infoControlMessage")]
[QueryProperty("Type", "type")]
[QueryProperty("SignType", "signType")]
[QueryProperty("AuthenticationMode", "authenticationMode")]
[QueryProperty("User", "user")]
[QueryProperty("PinAccessibilityText", "pinAccessibilityText")]
public partial class AuthenticationPage : BaseContentPage
{
    /// <summary>
    /// Shell fills the QueryProperty targets from navigation parameters only after the page is
    /// constructed, so the constructor cannot read title, user or mode; the view model is handed to
    /// the base page.
    /// </summary>
    public AuthenticationPage(AuthenticationViewModel model) : base(model)
    {
        Initialize();
    }

    /// <summary>
    /// A page made outside the app's container binds to the registered view model.
    /// </summary>
    public AuthenticationPage()
    {
        Initialize();
    }

    private void Initialize()
    {
        // A page opened anew starts without the parameters of the one before.
        Model?.SignType = null;
        Model?.Info = null;
        Model?.InfoControlMessage = null;
        InitializeComponent();
    }

    private AuthenticationViewModel Model => BindingContext as AuthenticationViewModel;

    // The navigation parameters, handed to the view model.
    public string Info { set => Model?.Info = value; }

    public MessageModel InfoControlMessage { set => Model?.InfoControlMessage = value; }

    public AuthenticationPageType Type { set => Model?.Type = value; }

    public ScaSignType SignType { set => Model?.SignType = value; }

    public AuthenticationModus AuthenticationMode { set => Model?.AuthenticationMode = value; }

    public LoginUser User { set => Model?.User = value; }

    public string PinAccessibilityText { set => Model?.PinAccessibilityText = value; }
}
