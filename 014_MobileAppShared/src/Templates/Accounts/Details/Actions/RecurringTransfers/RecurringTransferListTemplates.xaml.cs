using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;

namespace MobileApp.Shared.Templates.Accounts.Details.Actions.RecurringTransfers;

public partial class RecurringTransferListTemplates : ResourceDictionary
{
    public RecurringTransferListTemplates()
    {
        InitializeComponent();
    }
}

/// <summary>
/// Standing orders with ItemDataTemplate; the empty state and the like with the common list templates.
/// </summary>
public class AccountRecurringTransferTemplateSelector : ListTemplateSelector<RecurringTransferModel>;
