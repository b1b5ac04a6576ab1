/*
 * Code-behind whose constructor only builds the controls declared in its compiled XAML.
 */
namespace MobileApp.Shared.Views.Phone.Profile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProfileUpdateEmailPage
{

    public ProfileUpdateEmailPage()
    {
        InitializeComponent();
    }
}
