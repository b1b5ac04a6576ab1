/*
 * Builds the view for one payment file status row: a bordered card holding a status label and a
 * toggle switch. Corner radius and border thickness come from multi-bindings that give converters
 * both this item and the StatusesToSign list of the nearest BottomSheetContentControl. Resources
 * are looked up locally first, then application-wide, and a missing key throws.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;


namespace MobileApp.Shared.Templates.Payment;

public partial class PaymentFilesListTemplates : ResourceDictionary
{
	private object CreateStatusToSignItemView()
	{
		var contentView = new ExtendedContentView();
		contentView.SetValue(ExtendedContentView.BorderColorProperty, FindStatusItemResource("Neutral-200"));
		contentView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindStatusItemResource("White"));
		contentView.Padding = new Thickness(16.0, 0.0);
		contentView.Style = (Style)FindStatusItemResource("CollectionItem");

		var cornerRadiusBinding = new MultiBinding
		{
			Converter = (IMultiValueConverter)FindStatusItemResource("ListCornerRadiusByTypeConverter")
		};
		// The first binding walks up the visual tree to the nearest BottomSheetContentControl and
		// reads its binding context's StatusesToSign. The second binding passes this item itself,
		// so the converter receives both the whole list and this item.
		cornerRadiusBinding.Bindings.Add(new Binding("BindingContext.StatusesToSign",
			source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BottomSheetContentControl))));
		cornerRadiusBinding.Bindings.Add(new Binding("."));
		contentView.SetBinding(ExtendedContentView.CornerRadiusProperty, cornerRadiusBinding);

		var borderThicknessBinding = new MultiBinding
		{
			Converter = (IMultiValueConverter)FindStatusItemResource("ListBorderThicknessByTypeConverter")
		};
		// This binding uses the same list-plus-item pair as the corner radius, so both values are
		// worked out from the same inputs.
		borderThicknessBinding.Bindings.Add(new Binding("BindingContext.StatusesToSign",
			source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BottomSheetContentControl))));
		borderThicknessBinding.Bindings.Add(new Binding("."));
		contentView.SetBinding(ExtendedContentView.BorderThicknessProperty, borderThicknessBinding);

		var stackLayout = new StackLayout
		{
			Spacing = 8.0,
			Padding = new Thickness(12.0, 0.0),
			Orientation = StackOrientation.Horizontal,
			HorizontalOptions = LayoutOptions.FillAndExpand
		};

		var titleLabel = new Label
		{
			HorizontalOptions = LayoutOptions.StartAndExpand,
			VerticalOptions = LayoutOptions.Center,
			FontFamily = (string)FindStatusItemResource("Mulish-700"),
			FontSize = 14.0,
			Margin = new Thickness(0.0),
			TextColor = (Color)FindStatusItemResource("Neutral-900")
		};
		// The label text is converted from the bound item itself, not from one of its properties.
		titleLabel.SetBinding(Label.TextProperty, new Binding(".",
			converter: (IValueConverter)FindStatusItemResource("PaymentFileStatusToTextConverter")));
		stackLayout.Children.Add(titleLabel);

		var statusSwitch = new Switch
		{
			HorizontalOptions = LayoutOptions.End,
			VerticalOptions = LayoutOptions.Center,
			Margin = new Thickness(0.0),
			OnColor = (Color)FindStatusItemResource("Secondary-600")
		};
		// IsToggled is not bound, so switch changes reach the rest of the code only through this
		// handler.
		statusSwitch.Toggled += OnStatusToggled;
		statusSwitch.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
		stackLayout.Children.Add(statusSwitch);

		contentView.Content = stackLayout;
		return contentView;
	}

	/// <summary>
	/// Keys in this dictionary shadow application keys with the same name.
	/// </summary>
	private object FindStatusItemResource(string key)
	{
		if (TryGetValue(key, out var value))
			return value;
		// With no current Application, only this dictionary's own resources are searched.
		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;
		throw new KeyNotFoundException($"StaticResource not found for key {key}");
	}
}
