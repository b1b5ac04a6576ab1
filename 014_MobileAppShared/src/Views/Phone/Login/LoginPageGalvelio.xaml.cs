namespace MobileApp.Shared.Views.Phone.Login;

/// <summary>
/// The log-in page: the shell's route ///LoginPageGalvelio.
/// </summary>
public partial class LoginPageGalvelio : BaseContentPage
{
    public LoginPageGalvelio()
    {
        InitializeComponent();
    }
}
