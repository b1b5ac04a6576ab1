/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
namespace MobileApp.Shared.Templates.Accounts.Details;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ListViewTimelineTemplates : ResourceDictionary
{
	public ListViewTimelineTemplates()
	{
		// Fills this dictionary with the resources declared in its paired XAML.
		InitializeComponent();
	}
}
