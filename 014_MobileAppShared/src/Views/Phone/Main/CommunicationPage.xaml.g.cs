#pragma warning disable
namespace MobileApp.Shared.Views.Phone.Main {
[global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class CommunicationPage : global::MobileApp.Shared.Views.BaseContentPage {
    public CommunicationPage() {
        InitializeComponent();
    }
}
}
