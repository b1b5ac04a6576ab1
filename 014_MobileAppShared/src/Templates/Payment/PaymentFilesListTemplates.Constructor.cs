/*
 * Creates a MAUI resource dictionary, filling its entries through InitializeComponent on
 * construction.
 */
namespace MobileApp.Shared.Templates.Payment;

using Microsoft.Maui.Controls;

public partial class PaymentFilesListTemplates : ResourceDictionary
{
	public PaymentFilesListTemplates()
	{
		this.InitializeComponent();
	}
}
