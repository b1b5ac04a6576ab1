namespace MobileApp.Shared.Views.Phone.Scanning;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ScanQrInfoPage : MobileApp.Shared.Views.BaseContentPage
{
	public ScanQrInfoPage() 
	{
		InitializeComponent();
	}
}
