using MobileApp.Shared.Models.Common;

namespace MobileApp.Shared.Templates;

/// <summary>
/// Picks the row template of a list of T: ItemDataTemplate for the items themselves, and the common
/// list templates (CommonListTemplates) for the headings, actions, empty state, messages, spacers
/// and lines between them.
/// </summary>
public class ListTemplateSelector<T> : DataTemplateSelector
{
    public DataTemplate ItemDataTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        return item switch
        {
            T => ItemDataTemplate,
            ListLabel => Find("ListLabelDataTemplate"),
            ListAction => Find("ListActionDataTemplate"),
            EmptyListState => Find("EmptyListStateDataTemplate"),
            MessageWidgetState => Find("MessageWidgetStateDataTemplate"),
            Spacer => Find("SpacerDataTemplate"),
            Rule => Find("RuleDataTemplate"),
            _ => ItemDataTemplate
        };
    }

    private static DataTemplate Find(string key)
    {
        return Application.Current?.Resources.TryGetValue(key, out var template) == true ? template as DataTemplate : null;
    }
}
