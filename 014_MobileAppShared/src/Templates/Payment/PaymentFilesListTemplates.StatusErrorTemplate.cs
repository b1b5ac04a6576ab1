/*
 * Builds, in code, the row view for one payment file status: a bordered card holding a horizontal
 * stack with a converted status label and a switch. Corner radius and border thickness come from
 * multi-bindings that combine the StatusesError collection on the nearest
 * BottomSheetContentControl ancestor's BindingContext with this row's own item. Each resource key
 * is looked up first in this dictionary and then in the application resources.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Templates.Payment;

public partial class PaymentFilesListTemplates : ResourceDictionary
{
    /// <summary>
    /// Data template for a payment file status row: the status text and a switch to toggle it.
    /// </summary>
    private ExtendedContentView LoadDataTemplate()
    {
        var itemView = new ExtendedContentView();

        itemView.SetValue(ExtendedContentView.BorderColorProperty, ResolveStaticResource("Neutral-200"));
        itemView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, ResolveStaticResource("White"));
        itemView.Padding = new Thickness(16d, 0d);
        itemView.SetValue(VisualElement.StyleProperty, ResolveStaticResource("CollectionItem"));

        var cornerRadiusBinding = new MultiBinding
        {
            Converter = (IMultiValueConverter)ResolveStaticResource("ListCornerRadiusByTypeConverter")
        };
        // The converter receives the ancestor's StatusesError collection first and this row's item
        // second, so the order of these two Add calls matters.
        cornerRadiusBinding.Bindings.Add(new Binding("BindingContext.StatusesError",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BottomSheetContentControl))));
        // Binding.SelfPath binds to the row's BindingContext itself, which is the status item.
        cornerRadiusBinding.Bindings.Add(new Binding(Binding.SelfPath));
        itemView.SetBinding(ExtendedContentView.CornerRadiusProperty, cornerRadiusBinding);

        var borderThicknessBinding = new MultiBinding
        {
            Converter = (IMultiValueConverter)ResolveStaticResource("ListBorderThicknessByTypeConverter")
        };
        // Border thickness uses the same two inputs in the same order as the corner radius.
        borderThicknessBinding.Bindings.Add(new Binding("BindingContext.StatusesError",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BottomSheetContentControl))));
        borderThicknessBinding.Bindings.Add(new Binding(Binding.SelfPath));
        itemView.SetBinding(ExtendedContentView.BorderThicknessProperty, borderThicknessBinding);

        var rowLayout = new StackLayout
        {
            Spacing = 8d,
            Padding = new Thickness(12d, 0d),
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        var statusLabel = new Label
        {
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center
        };
        // Resources are resolved once, when the view is built, so later changes to a resource do
        // not reach an existing row.
        statusLabel.SetValue(Label.FontFamilyProperty, ResolveStaticResource("Mulish-700"));
        statusLabel.FontSize = 14d;
        statusLabel.Margin = new Thickness(0d);
        statusLabel.SetValue(Label.TextColorProperty, ResolveStaticResource("Neutral-900"));
        // The label shows the item converted to text, not a property of the item.
        statusLabel.SetBinding(Label.TextProperty, new Binding(Binding.SelfPath,
            converter: (IValueConverter)ResolveStaticResource("PaymentFileStatusToTextConverter")));
        rowLayout.Children.Add(statusLabel);

        var statusSwitch = new Switch
        {
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(0d)
        };
        statusSwitch.SetValue(Switch.OnColorProperty, ResolveStaticResource("Secondary-600"));
        // Each instantiation of the template creates its own switch and attaches OnStatusToggled
        // to it.
        statusSwitch.Toggled += OnStatusToggled;
        statusSwitch.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        rowLayout.Children.Add(statusSwitch);

        itemView.Content = rowLayout;

        return itemView;
    }

    private object ResolveStaticResource(string key)
    {
        // Keys in this dictionary are checked first, so they win over application resources with
        // the same name.
        if (TryGetValue(key, out var value))
            return value;

        // If Application.Current is null, the application lookup is skipped and the key is
        // reported as missing.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        // A missing key throws at once rather than setting a null value on the view.
        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }
}
