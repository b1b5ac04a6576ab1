/*
 * Builds one payment-file status row as a data template: a label shows the bound item's status
 * text and a switch sends its toggles to root. Both sit in a bordered content view. The view's
 * corner radius and border thickness come from multi-bindings that pair the row's item with a
 * status history list read from an enclosing bottom sheet. Every resource is looked up when the
 * row is built, not when it is shown.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Templates.Payment
{
	public partial class PaymentFilesListTemplates : ResourceDictionary
	{
		private sealed partial class StatusToggleTemplate
		{
			internal object LoadDataTemplate()
			{
				var statusLabel = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.Center,
					FontSize = 14.0,
					Margin = new Thickness(0.0),
				};
				statusLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
				statusLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
				// Path "." passes the whole item to the converter, so the text is derived from the
				// item itself rather than from one of its properties.
				statusLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("PaymentFileStatusToTextConverter")));

				var statusSwitch = new Switch
				{
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center,
					Margin = new Thickness(0.0),
				};
				statusSwitch.SetValue(Switch.OnColorProperty, FindResource("Secondary-600"));
				// All rows share one handler on root, which receives the switch as sender; no item
				// is passed separately.
				statusSwitch.Toggled += root.OnStatusToggled;
				statusSwitch.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);

				var stackLayout = new StackLayout
				{
					Spacing = 8.0,
					Padding = new Thickness(12.0, 0.0),
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};
				stackLayout.Children.Add(statusLabel);
				stackLayout.Children.Add(statusSwitch);

				var contentView = new ExtendedContentView();
				contentView.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
				contentView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
				contentView.Padding = new Thickness(16.0, 0.0);
				contentView.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));
				contentView.SetBinding(ExtendedContentView.CornerRadiusProperty, CreateStatusesHistoryBinding("ListCornerRadiusByTypeConverter"));
				contentView.SetBinding(ExtendedContentView.BorderThicknessProperty, CreateStatusesHistoryBinding("ListBorderThicknessByTypeConverter"));
				contentView.Content = stackLayout;
				return contentView;
			}

			private MultiBinding CreateStatusesHistoryBinding(string converterKey)
			{
				var multiBinding = new MultiBinding
				{
					Converter = (IMultiValueConverter)FindResource(converterKey),
				};
				// FindAncestor walks up the visual tree, so this source resolves only once the row
				// sits inside a BottomSheetContentControl.
				multiBinding.Bindings.Add(new Binding(
					"BindingContext.StatusesHistory",
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BottomSheetContentControl))));
				// The converter receives values in the order added: history list first, then the
				// current item.
				multiBinding.Bindings.Add(new Binding("."));
				return multiBinding;
			}

			private object FindResource(string key)
			{
				// Root is searched first, so its entries win over application-wide resources with
				// the same key.
				if (root.TryGetValue(key, out var value))
				{
					return value;
				}

				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				{
					return value;
				}

				// A key missing from both places fails while the row is being built.
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
