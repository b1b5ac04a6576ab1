/*
 * Backs a XAML resource dictionary whose markup is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Templates.Profile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProfileBeneficiariesListTemplates : ResourceDictionary
{
	public ProfileBeneficiariesListTemplates()
	{
		// Loads the XAML-declared resources; without this call the dictionary stays empty.
		InitializeComponent();
	}
}
