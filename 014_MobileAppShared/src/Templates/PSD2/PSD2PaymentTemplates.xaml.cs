/*
 * A MAUI resource dictionary whose entries are loaded from its XAML markup.
 */
namespace MobileApp.Shared.Templates.PSD2
{
	public partial class PSD2PaymentTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		public PSD2PaymentTemplates()
		{
			InitializeComponent();
		}
	}
}
