/*
 * Code-behind for a Grid whose layout is declared in XAML that is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.ViewControls.DirectDebit
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DirectDebitCancelIconControl : Grid
	{
		public DirectDebitCancelIconControl()
		{
			// Creates the child elements declared in the paired XAML file.
			InitializeComponent();
		}
	}
}
