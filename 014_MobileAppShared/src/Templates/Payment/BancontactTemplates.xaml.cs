using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;

namespace MobileApp.Shared.Templates.Payment;

public partial class BancontactTemplates : ResourceDictionary
{
    public BancontactTemplates()
    {
        InitializeComponent();
    }
}

/// <summary>
/// Cards with ItemDataTemplate, accounts with AccountDataTemplate, headings and the like with the common list templates.
/// </summary>
public class BancontactTemplateSelector : ListTemplateSelector<MobilePaymentCardModel>
{
    public DataTemplate AccountDataTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        return item is MobilePaymentBankAccountModel ? AccountDataTemplate : base.OnSelectTemplate(item, container);
    }
}
