/*
 * Builds the view for one payment file status row: a bordered container holding a status label and
 * a toggle switch. The row's corner radius and border thickness come from multi-bindings that
 * combine the StatusesInProgress of the nearest BottomSheetContentControl ancestor's binding
 * context with the row's own item. Colours, fonts and converters are looked up by key, first in
 * this dictionary and then in the application resources.
 */
namespace MobileApp.Shared.Templates.Payment;

using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;

public partial class PaymentFilesListTemplates : ResourceDictionary
{
    private View CreatePaymentFileStatusItem()
    {
        var container = new ExtendedContentView();
        container.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
        container.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
        container.Padding = new Thickness(16, 0);
        // Both shape properties take the same two inputs, so only the converter key differs
        // between them.
        container.SetBinding(ExtendedContentView.CornerRadiusProperty, CreateStatusPositionBinding("ListCornerRadiusByTypeConverter"));
        container.SetBinding(ExtendedContentView.BorderThicknessProperty, CreateStatusPositionBinding("ListBorderThicknessByTypeConverter"));

        var layout = new StackLayout
        {
            Spacing = 8,
            Padding = new Thickness(12, 0),
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        var statusLabel = new Label
        {
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center
        };
        statusLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
        statusLabel.FontSize = 14;
        statusLabel.Margin = new Thickness(0);
        statusLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
        // Binding.SelfPath binds to the row's item itself, which the converter turns into the
        // displayed text.
        statusLabel.SetBinding(Label.TextProperty, new Binding(Binding.SelfPath, converter: (IValueConverter)FindResource("PaymentFileStatusToTextConverter")));
        layout.Children.Add(statusLabel);

        var statusSwitch = new Switch
        {
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(0)
        };
        statusSwitch.SetValue(Switch.OnColorProperty, FindResource("Secondary-600"));
        statusSwitch.Toggled += OnStatusToggled;
        // Marks the switch as an accessible element so screen readers can reach it.
        AutomationProperties.SetIsInAccessibleTree(statusSwitch, true);
        layout.Children.Add(statusSwitch);

        container.Content = layout;
        return container;
    }

    private MultiBinding CreateStatusPositionBinding(string converterKey)
    {
        var binding = new MultiBinding
        {
            Converter = (IMultiValueConverter)FindResource(converterKey)
        };
        // The relative source climbs the visual tree to the enclosing BottomSheetContentControl,
        // so this value resolves only when the row is hosted inside one.
        binding.Bindings.Add(new Binding(
            "BindingContext.StatusesInProgress",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BottomSheetContentControl))));
        binding.Bindings.Add(new Binding(Binding.SelfPath));
        return binding;
    }

    /// <summary>
    /// A key in this dictionary shadows the same key at application level; an absent key returns
    /// null, and the casts at call sites then pass that null through.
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
