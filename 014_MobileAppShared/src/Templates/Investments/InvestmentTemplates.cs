/*
 * Builds the view for one investment list entry: a padded, styled content view wrapping an
 * investment item control, returned through a DataTemplate. Colors and styles come from
 * FindResource, and two converters set corner radius and border thickness from the owning list and
 * the current item.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Investments;
namespace MobileApp.Shared.Templates.Investments;

public partial class InvestmentTemplates : ResourceDictionary
{
	DataTemplate CreateInvestmentListItemTemplate() => new DataTemplate(LoadInvestmentListItem);

	object LoadInvestmentListItem()
	{
		var itemView = new ExtendedContentView {
			Padding = new Thickness(16,0),
			Style = (Style)FindResource("CollectionItem"),
			Content = new InvestmentListItemControl {
				Padding = new Thickness(12)
			}
		};
		itemView.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
		itemView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
		// The converter gets two values, the ItemsSource of the nearest enclosing CollectionView
		// and the item bound here, so the shape can vary by the item's place in its list.
		itemView.SetBinding(ExtendedContentView.CornerRadiusProperty, new MultiBinding {
			Converter = (IMultiValueConverter)FindResource("ListCornerRadiusByTypeConverter"),
			Bindings = {
				new Binding() {
					Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)),
					Path="ItemsSource"
				},
				new Binding () {Path="."}
			}
		});
		itemView.SetBinding(ExtendedContentView.BorderThicknessProperty, new MultiBinding {
			Converter = (IMultiValueConverter)FindResource("ListBorderThicknessByTypeConverter"),
			Bindings = {
				new Binding() {
					Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)),
					Path="ItemsSource"
				},
				new Binding(".")
			},
		});
		return itemView;
	}

	object FindResource(string key)
	{
		// Keys are looked up in this dictionary first, then in the application resources; a key
		// found in neither throws, so a missing resource fails when an item view is created.
		if (TryGetValue(key, out var value))
			return value;
		if (Application.Current?.Resources is { } appResources && appResources.TryGetValue(key, out value))
			return value;
		throw new KeyNotFoundException($"StaticResource not found for key {key}");
	}
}
