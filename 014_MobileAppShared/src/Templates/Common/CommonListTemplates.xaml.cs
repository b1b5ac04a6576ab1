/*
 * Code-behind for a resource dictionary whose entries are defined in XAML.
 */
namespace MobileApp.Shared.Templates.Common;

public partial class CommonListTemplates : ResourceDictionary
{
	public CommonListTemplates()
	{
		// Loads the XAML-defined resources into this dictionary.
		InitializeComponent();
	}
}
