/*
 * Backs a XAML resource dictionary whose entries are declared in markup and loaded on
 * construction.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.ViewControls.Common;
using Color = Microsoft.Maui.Graphics.Color;

namespace MobileApp.Shared.Templates.Common;

public partial class SelectionListTemplates : ResourceDictionary
{
	public SelectionListTemplates()
	{
		// Without this call, the markup's resources are never added to the dictionary.
		InitializeComponent();
	}
}
