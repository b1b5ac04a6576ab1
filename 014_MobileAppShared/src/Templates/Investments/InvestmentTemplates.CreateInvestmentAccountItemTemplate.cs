/*
 * Builds the data template for investment account list items, with each view an
 * InvestmentAccountListItemControl wrapped in an ExtendedContentView whose colors and style come
 * from resources. Border thickness comes from a converter that is given both the enclosing
 * CollectionView's items and the current item.
 */
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Investments;

namespace MobileApp.Shared.Templates.Investments;

public partial class InvestmentTemplates
{
	private DataTemplate CreateInvestmentAccountItemTemplate()
	{
		// The template calls this factory each time it needs a new item view.
		return new DataTemplate(CreateInvestmentAccountItemView);
	}

	private object CreateInvestmentAccountItemView()
	{
		// Checks this instance's resources first, then the application's, and returns null when
		// neither has the key.
		object FindStaticResource(string key)
		{
			if (TryGetValue(key, out var value))
			{
				return value;
			}
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}

		var itemControl = new InvestmentAccountListItemControl();
		var view = new ExtendedContentView();

		view.SetValue(ExtendedContentView.BorderColorProperty, FindStaticResource("Neutral-200"));
		view.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindStaticResource("White"));
		view.SetValue(VisualElement.StyleProperty, FindStaticResource("CollectionItem"));

		var borderThicknessBinding = new MultiBinding
		{
			Converter = (IMultiValueConverter)FindStaticResource("ListBorderThicknessByTypeConverter")
		};
		// The first value is the ItemsSource of the nearest CollectionView ancestor, and the
		// second is the item itself.
		borderThicknessBinding.Bindings.Add(new Binding("ItemsSource", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
		borderThicknessBinding.Bindings.Add(new Binding("."));
		view.SetBinding(ExtendedContentView.BorderThicknessProperty, borderThicknessBinding);

		itemControl.SetBinding(InvestmentAccountListItemControl.InvestmentBankAccountProperty, new Binding("."));
		itemControl.SetValue(Layout.PaddingProperty, new Thickness(12));
		view.SetValue(ContentView.ContentProperty, itemControl);

		return view;
	}
}
