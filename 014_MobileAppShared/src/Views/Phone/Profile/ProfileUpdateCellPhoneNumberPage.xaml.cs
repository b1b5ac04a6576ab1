namespace MobileApp.Shared.Views.Phone.Profile;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ProfileUpdateCellPhoneNumberPage : global::MobileApp.Shared.Views.BaseContentPage
{
    public ProfileUpdateCellPhoneNumberPage()
    {
        // Builds the XAML layout and resolves the SaveButton reference used by the phone input.
        InitializeComponent();
    }
}
