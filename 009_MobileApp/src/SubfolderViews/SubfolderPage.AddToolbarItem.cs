/*
 * Loads the subfolder page's XAML, then adds one toolbar item whose command is bound to the
 * add-picker command.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.SubfolderViewModels;

namespace MobileApp.SubfolderViews

{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SubfolderPage : ContentPage
	{
		public SubfolderPage()
		{
			{
				InitializeComponent();

				var addToolbarItem = new ToolbarItem();
				// The path is looked up by name on the page's BindingContext, so the item only
				// gets a command once that context has the property.
				addToolbarItem.SetBinding(
					MenuItem.CommandProperty,
					nameof(SubfolderViewModel.OpenAddPickerAsyncCommand));
				this.ToolbarItems.Add(addToolbarItem);
			}
		}
	}
}
