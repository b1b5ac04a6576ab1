using MobileApp.Shared.Common;
using MobileApp.Shared.Common.Authentication;
using MobileApp.Shared.Enums;
using MobileApp.Shared.Messenger;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.ViewModels.Authentication;
using static MobileApp.Shared.Models.Authentication.AuthenticationModel;
using static System.Net.Mime.MediaTypeNames;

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
        InitializeComponent();
    }
	
}
