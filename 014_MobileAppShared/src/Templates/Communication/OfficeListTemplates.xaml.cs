/*
 * Code-behind for a XAML resource dictionary whose entries are declared in markup.
 */
namespace MobileApp.Shared.Templates.Communication;

public partial class OfficeListTemplates : ResourceDictionary
{
	public OfficeListTemplates()
	{
		// Loads the markup-defined resources; without this call the dictionary stays empty.
		this.InitializeComponent();
	}
}
