using MobileApp.Shared.Models.Accounts.Details.Actions.DirectDebit;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;

namespace MobileApp.Shared.Templates.Accounts.Details.Actions.DirectDebit;

/// <summary>
/// Allows to set data template based on item type.
/// </summary>
public class DirectDebitListTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Data template to show when item is of type EmptyListState.
    /// </summary>
    public DataTemplate EmptyStateDataTemplate { get; set; }
    /// <summary>
    /// Data template to show when item is of type DirectDebitListTransfersGroupHeader.
    /// </summary>
    public DataTemplate TransfersHeaderDataTemplate { get; set; }
    /// <summary>
    /// Data template to show when item is of type DirectDebitListGroupHeader.
    /// </summary>
    public DataTemplate HeaderDataTemplate { get; set; }
    /// <summary>
    /// Data template to show when item is of type DirectDebitModel.
    /// </summary>
    public DataTemplate ItemDataTemplate { get; set; }
    /// <summary>
    /// Data template to show when item is of type Rule.
    /// </summary>
    public DataTemplate SeparatorDataTemplate { get; set; }
    /// <summary>
    /// Data template to show when item is of type Spacer.
    /// </summary>
    public DataTemplate SpacerDataTemplate { get; set; }

    /// <summary>
    /// Sets selected data template.
    /// </summary>
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // Cases are tested top to bottom and the first type match wins, so if one item type
        // derives from another, the derived case must stay above its base.
        switch (item)
        {
            case DirectDebitModel:
                return ItemDataTemplate;

            case EmptyListState:
                return EmptyStateDataTemplate;

            // The transfers header is checked before the general group header so that it keeps its
            // own template even if it is also a DirectDebitListGroupHeader.
            case DirectDebitListTransfersGroupHeader:
                return TransfersHeaderDataTemplate;

            case DirectDebitListGroupHeader:
                return HeaderDataTemplate;

            case Rule:
                return SeparatorDataTemplate;

            case Spacer:
                return SpacerDataTemplate;
                
            // Any other item type, and a null item, gets no template. A property left unset
            // likewise yields null for its matching type.
            default:
                return null;
        }
    }
}
