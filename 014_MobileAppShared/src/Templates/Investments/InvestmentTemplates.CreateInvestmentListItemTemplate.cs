/*
 * Builds the data template for investment list rows: each row is an InvestmentListItemControl
 * wrapped in a bordered container. The container's corner radius and border thickness come from
 * converters that read the nearest StackLayout's Favorites together with the row's item. Resources
 * are looked up in this dictionary first, then in the application's resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Investments;
using MobileApp.Shared.ViewModels.Investments;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace MobileApp.Shared.Templates.Investments;

public partial class InvestmentTemplates : ResourceDictionary
{
	public InvestmentTemplates()
	{
		InitializeComponent();
	}

	internal DataTemplate CreateInvestmentListItemTemplate()
	{
		// The factory runs once for each row created, so every row gets its own control and
		// container.
		return new DataTemplate(() =>
		{
			var itemControl = new InvestmentListItemControl();
			var container = new ExtendedContentView();

			container.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
			container.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
			container.Padding = new Thickness(16, 0);
			container.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));
			container.SetBinding(ExtendedContentView.CornerRadiusProperty, CreateFavoritesMultiBinding("ListCornerRadiusConverter"));
			container.SetBinding(ExtendedContentView.BorderThicknessProperty, CreateFavoritesMultiBinding("ListBorderThicknessConverter"));

			itemControl.Padding = new Thickness(12);
			container.Content = itemControl;
			return container;
		});
	}

	/// <summary>
	/// The converter receives two values in this order: the Favorites of the nearest StackLayout
	/// ancestor's binding context, then the row's own binding context.
	/// </summary>
	private MultiBinding CreateFavoritesMultiBinding(string converterKey)
	{
		var multiBinding = new MultiBinding
		{
			Converter = (IMultiValueConverter)FindResource(converterKey)
		};
		multiBinding.Bindings.Add(new Binding(
			"BindingContext.Favorites",
			source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(StackLayout))));
		multiBinding.Bindings.Add(new Binding("."));
		return multiBinding;
	}

	/// <summary>
	/// Keys in this dictionary take precedence over application keys of the same name. If neither
	/// holds the key, null is returned and callers pass it on unchecked.
	/// </summary>
	private object FindResource(string key)
	{
		if (TryGetValue(key, out var value))
			return value;

		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;

		return null;
	}
}
