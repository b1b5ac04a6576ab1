namespace MobileApp.Shared.Templates.Investments
{
   public partial class InvestmentTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
   {
       /// <summary>
       /// InitializeComponent loads the keyed XAML templates; without it, key lookups fail.
       /// </summary>
       public InvestmentTemplates() { InitializeComponent(); }
   }

   /// <summary>
   /// The rows of an investment account's holdings (and the common list rows).
   /// </summary>
   public class InvestmentAccountHoldingListTemplateSelector : ListTemplateSelector<global::ZalriFen.Frontend.Shared.Modules.Investments.Models.InvestmentHoldingInfoModel>
   {
   }
}
