/*
 * Page code-behind whose constructor builds its compiled XAML layout via InitializeComponent.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Profile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProfileAppInfoPage : BaseContentPage
{
    public ProfileAppInfoPage()
    {
        InitializeComponent();
    }
}
