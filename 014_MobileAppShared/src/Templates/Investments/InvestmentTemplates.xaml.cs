namespace MobileApp.Shared.Templates.Investments
{
   public partial class InvestmentTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
   {
       /// <summary>
       /// InitializeComponent loads the keyed XAML templates; without it, key lookups fail.
       /// </summary>
       public InvestmentTemplates() { InitializeComponent(); }
   }
}
