/*
 * Code-behind whose constructor only builds the loading page's XAML-defined interface.
 */
namespace MobileApp.Shared.Views.Phone.Loading
{

	public partial class LoadingPageGalvelio
	{
		public LoadingPageGalvelio()
		{
			InitializeComponent();
		}
	}
}
