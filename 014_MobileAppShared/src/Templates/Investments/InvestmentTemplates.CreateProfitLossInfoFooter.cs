/*
 * Builds in code the footer card for the profit/loss view: a bordered container holding a centred
 * row with a tinted info icon and a translated label. Static style values come from
 * FindStaticResource, which looks in this dictionary first and then in the application's
 * resources. The tint and text colours are dynamic resources, so they follow later resource
 * changes.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Templates.Investments
{
	public partial class InvestmentTemplates : ResourceDictionary
	{
		private sealed partial class DecimalBindingGetters
		{
			/// <summary>
			/// Each of these returns its input unchanged, paired with true.
			/// </summary>
			private static (decimal, bool) PassThroughDecimal1(decimal value)
			{
				return (value, true);
			}

			private static (decimal, bool) PassThroughDecimal2(decimal value)
			{
				return (value, true);
			}

			private static (decimal, bool) PassThroughDecimal3(decimal value)
			{
				return (value, true);
			}
		}

		private object CreateProfitLossInfoFooter()
		{
			var footer = new ExtendedContentView();
			footer.SetValue(VisualElement.StyleProperty, FindStaticResource("CollectionItem"));
			footer.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindStaticResource("White"));
			footer.SetValue(ExtendedContentView.BorderColorProperty, FindStaticResource("Neutral-200"));
			// The border covers the left, right and bottom edges only, with no top edge.
			footer.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1d, 0d, 1d, 1d));
			footer.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0d, 0d, 8d, 8d));

			var stack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(12d),
				Spacing = 12d
			};

			var icon = new TintedImage();
			icon.SetValue(Image.SourceProperty, ImageSource.FromFile("icon_info"));
			icon.SetDynamicResource(TintedImage.TintColorProperty, "Primary-600");
			icon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
			stack.Children.Add(icon);

			var label = new Label();
			var translate = new TranslateExtension { Text = "investments_more_info_profitloss" };
			// The extension returns a binding rather than a string, so the text is set with
			// SetBinding.
			label.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)translate).ProvideValue(null));
			label.SetValue(Label.FontFamilyProperty, FindStaticResource("Mulish-700"));
			label.SetValue(Label.FontSizeProperty, 14d);
			label.SetDynamicResource(Label.TextColorProperty, "Primary-600");
			stack.Children.Add(label);

			footer.SetValue(ContentView.ContentProperty, stack);
			return footer;
		}

		private object FindStaticResource(string key)
		{
			if (TryGetValue(key, out var value))
			{
				return value;
			}

			// Application.Current is checked before its resources are used as the fallback.
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}

			// A key found in neither place yields null, which the caller passes on to SetValue as
			// is.
			return null;
		}
	}
}
