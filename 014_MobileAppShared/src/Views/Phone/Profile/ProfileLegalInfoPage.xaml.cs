/*
 * Code-behind for a compiled-XAML page that derives from BaseContentPage.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Profile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProfileLegalInfoPage : BaseContentPage
{
	public ProfileLegalInfoPage()
	{
		// Builds the controls declared in this page's XAML.
		InitializeComponent();
	}
}
