/*
 * Builds the placeholder card shown for an empty list: a rounded, bordered content view holding a
 * circular icon badge above a centered caption. Corner radius, icon source and caption text are
 * bound from an EmptyListState binding context, while colors, font and style come from shared
 * resources. FindResource checks the local dictionary before falling back to application-wide
 * resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Templates.Investments;

public partial class InvestmentTemplates : ResourceDictionary
{
	private sealed partial class brh
	{
		/// <summary>
		/// Each call creates a new, independent element tree, so every item that uses this template
		/// gets its own card.
		/// </summary>
		internal object LoadDataTemplate()
		{
			var contentView = new ExtendedContentView();
			contentView.SetBinding(ExtendedContentView.CornerRadiusProperty, static (EmptyListState state) => state.CornerRadius);
			contentView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
			contentView.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
			contentView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1));
			contentView.HorizontalOptions = LayoutOptions.FillAndExpand;
			contentView.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));
			AutomationProperties.SetIsInAccessibleTree(contentView, true);

			var stackLayout = new StackLayout
			{
				Spacing = 0,
				Margin = new Thickness(0, 8)
			};

			var iconGrid = new Grid
			{
				WidthRequest = 60,
				HeightRequest = 60,
				Padding = new Thickness(0),
				Margin = new Thickness(0, 8, 0, 0),
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};

			// The outer 60-unit circle is the ring color; the 58-unit white circle centered over
			// it leaves (60 - 58) / 2 = 1 unit of Neutral-500 visible on each side, forming a thin
			// outline.
			var outerEllipse = new Ellipse
			{
				WidthRequest = 60,
				HeightRequest = 60
			};
			outerEllipse.SetValue(Shape.FillProperty, FindResource("Neutral-500"));
			outerEllipse.HorizontalOptions = LayoutOptions.CenterAndExpand;
			outerEllipse.VerticalOptions = LayoutOptions.CenterAndExpand;
			iconGrid.Children.Add(outerEllipse);

			// Grid children share one cell and draw in insertion order, so this must be added
			// after the outer circle and before the icon, or it would hide one of them.
			var innerEllipse = new Ellipse
			{
				WidthRequest = 58,
				HeightRequest = 58
			};
			innerEllipse.SetValue(Shape.FillProperty, FindResource("White"));
			innerEllipse.HorizontalOptions = LayoutOptions.CenterAndExpand;
			innerEllipse.VerticalOptions = LayoutOptions.CenterAndExpand;
			iconGrid.Children.Add(innerEllipse);

			var icon = new TintedImage();
			icon.SetBinding(Image.SourceProperty, static (EmptyListState state) => state.IconSource);
			icon.SetValue(TintedImage.TintColorProperty, FindResource("Neutral-500"));
			icon.HorizontalOptions = LayoutOptions.CenterAndExpand;
			icon.VerticalOptions = LayoutOptions.CenterAndExpand;
			iconGrid.Children.Add(icon);

			stackLayout.Children.Add(iconGrid);

			var label = new Label();
			label.SetBinding(Label.TextProperty, static (EmptyListState state) => state.Text);
			label.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
			label.SetValue(Label.TextColorProperty, FindResource("Neutral-700"));
			label.FontSize = 14;
			label.Margin = new Thickness(0, 20, 0, 0);
			label.HorizontalOptions = LayoutOptions.Center;
			label.HorizontalTextAlignment = TextAlignment.Center;
			stackLayout.Children.Add(label);

			contentView.Content = stackLayout;
			return contentView;
		}

		private object FindResource(string key)
		{
			// Keys found in this dictionary take precedence over application-level resources with
			// the same key.
			if (root is ResourceDictionary resources && resources.TryGetValue(key, out object value))
			{
				return value;
			}

			return Application.Current.Resources[key];
		}
	}
}
