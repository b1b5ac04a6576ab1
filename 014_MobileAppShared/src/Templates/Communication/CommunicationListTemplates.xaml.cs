using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace MobileApp.Shared.Templates.Communication;

public partial class CommunicationListTemplates : ResourceDictionary
{
    public CommunicationListTemplates()
    {
        InitializeComponent();
    }
}

/// <summary>
/// The row of the documents lists: a document message, or a document of the bank.
/// </summary>
public class DocumentsCollectionTemplateSelector : DataTemplateSelector
{
    public DataTemplate DocumentDataTemplate { get; set; }

    public DataTemplate MessageDataTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
        item is CommunicationMessageModel ? MessageDataTemplate : DocumentDataTemplate;
}
