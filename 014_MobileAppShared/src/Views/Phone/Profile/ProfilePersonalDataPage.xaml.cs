/*
 * Page code-behind whose only logic loads its build-time-compiled XAML layout.
 */
namespace MobileApp.Shared.Views.Phone.Profile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProfilePersonalDataPage : BaseContentPage
{
    public ProfilePersonalDataPage()
    {
        InitializeComponent();
    }
}
