/*
 * Fixes the generic list template selector to SelectableListItem, adding only an empty
 * parameterless constructor.
 */
using MobileApp.Shared.Models.Common;

namespace MobileApp.Shared.Templates.Common;

public class SelectionListTemplateSelector : ListTemplateSelector<SelectableListItem>
{
	public SelectionListTemplateSelector() { }
}
