/*
 * Builds the item template for a list of payment-file statuses shown in a bottom sheet. Each item
 * is a bordered card holding the status text and a switch. Corner radius and border thickness come
 * from converters that receive both the StatusesToExecute collection of the enclosing bottom
 * sheet's binding context and the item itself. Toggling the switch is handled by OnStatusToggled.
 */
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Templates.Payment;

public partial class PaymentFilesListTemplates : ResourceDictionary
{
	/// <summary>
	/// Each call of the factory creates a new card, label and switch, so every item shown gets its
	/// own controls and its own Toggled subscription.
	/// </summary>
	private object LoadDataTemplate() => new DataTemplate(() =>
	{
		var cardView = new ExtendedContentView
		{
			BorderColor = this["Neutral-200"] as Color,
			ContentBackgroundColor = this["White"] as Color,
			Padding = new Thickness(16, 0),
			Style = this["CollectionItem"] as Style,
		};

		#region CornerRadius
		// The first binding searches up the visual tree for a BottomSheetContentControl. The
		// second passes the item itself.
		cardView.SetBinding(ExtendedContentView.CornerRadiusProperty, new MultiBinding()
		{
			Converter = this["ListCornerRadiusByTypeConverter"] as IMultiValueConverter,
			Bindings =
			{
				new Binding("BindingContext.StatusesToExecute", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BottomSheetContentControl))),
				new Binding(Binding.SelfPath),
			}
		});
		#endregion

		#region BorderThickness
		cardView.SetBinding(ExtendedContentView.BorderThicknessProperty, new MultiBinding()
		{
			Converter = this["ListBorderThicknessByTypeConverter"] as IMultiValueConverter,
			Bindings =
			{
				new Binding("BindingContext.StatusesToExecute", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BottomSheetContentControl))),
				new Binding(Binding.SelfPath),
			}
		});
		#endregion

		var statusLabel = new Label
		{
			HorizontalOptions = LayoutOptions.StartAndExpand,
			VerticalOptions = LayoutOptions.Center,
			FontFamily = this["Mulish-700"] as string,
			FontSize =  14d,
			TextColor = this["Neutral-900"] as Color,
			Margin = new Thickness(0),
		};

		#region Text
		statusLabel.SetBinding(Label.TextProperty, new Binding(Binding.SelfPath, converter: this["PaymentFileStatusToTextConverter"] as IValueConverter));
		#endregion

		var statusSwitch = new Switch
		{
			HorizontalOptions = LayoutOptions.End,
			VerticalOptions = LayoutOptions.Center,
			Margin = new Thickness(0),
			OnColor = this["Secondary-600"] as Color,
		};

		#region IToggledEvent
		// Every item's switch reports to this one handler on the dictionary.
		statusSwitch.Toggled += OnStatusToggled;
		#endregion

		// Keeps the switch reachable by accessibility services.
		statusSwitch.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);

		cardView.Content = new StackLayout()
		{
			Spacing = 8d,
			Padding = new Thickness(12, 0),
			Orientation = StackOrientation.Horizontal,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Children =
			{
				statusLabel,
				statusSwitch,
			}
		};

		return cardView;
	});
}
