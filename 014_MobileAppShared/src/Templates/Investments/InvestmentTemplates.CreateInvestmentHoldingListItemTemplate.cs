/*
 * Builds the data template for investment holding list items. Each item is wrapped in a bordered
 * container whose colors and style come from resource lookups. Its border thickness comes from a
 * converter fed by the enclosing collection's items and the item itself. Resources are looked up
 * in this dictionary first, then in the application's resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Investments;

namespace MobileApp.Shared.Templates.Investments
{
	public partial class InvestmentTemplates : Microsoft.Maui.Controls.ResourceDictionary
	{
		private DataTemplate CreateInvestmentHoldingListItemTemplate()
		{
			// The factory runs for each item the collection creates, so each item gets its own
			// container and control.
			return new DataTemplate(() =>
			{
				var holdingControl = new InvestmentHoldingListItemControl();
				var itemContainer = new ExtendedContentView();

				itemContainer.SetValue(ExtendedContentView.BorderColorProperty, FindTemplateResource("Neutral-200"));
				itemContainer.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindTemplateResource("White"));
				itemContainer.SetValue(VisualElement.StyleProperty, FindTemplateResource("CollectionItem"));

				var borderThicknessBinding = new MultiBinding
				{
					Converter = (IMultiValueConverter)FindTemplateResource("ListBorderThicknessByTypeConverter")
				};
				// The converter receives its values in the order they are added: the ancestor
				// CollectionView's ItemsSource first, then the item.
				borderThicknessBinding.Bindings.Add(new Binding("ItemsSource", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
				borderThicknessBinding.Bindings.Add(new Binding("."));
				itemContainer.SetBinding(ExtendedContentView.BorderThicknessProperty, borderThicknessBinding);

				holdingControl.SetBinding(InvestmentHoldingListItemControl.InvestmentHoldingProperty, new Binding("."));
				holdingControl.SetValue(Layout.PaddingProperty, new Thickness(12.0));

				itemContainer.SetValue(ContentView.ContentProperty, holdingControl);
				return itemContainer;
			});
		}

		/// <summary>
		/// Returns null when the key is in neither dictionary.
		/// </summary>
		private object FindTemplateResource(string key)
		{
			if (TryGetValue(key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
