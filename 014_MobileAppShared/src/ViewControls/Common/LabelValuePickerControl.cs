/*
 * Shows a label above a picker and keeps the picker's chosen item in step with SelectedItem in
 * both directions. Items, LabelText and SelectedItem push each new value straight into the inner
 * controls through their property-changed callbacks. A choice made in the picker is written back
 * into SelectedItem, and its two-way binding then carries it out to the source.
 */
using System.Collections;

namespace MobileApp.Shared.ViewControls.Common;

/// <summary>
/// A labelled choice out of a list (Items), the chosen one in SelectedItem (both ways).
/// </summary>
public class LabelValuePickerControl : VerticalStackLayout
{
    public static readonly BindableProperty LabelTextProperty =
        BindableProperty.Create(nameof(LabelText), typeof(string), typeof(LabelValuePickerControl), propertyChanged: (b, _, n) => ((LabelValuePickerControl)b)._label.Text = (string)n);

    public static readonly BindableProperty ItemsProperty =
        BindableProperty.Create(nameof(Items), typeof(IList), typeof(LabelValuePickerControl), propertyChanged: (b, _, n) => ((LabelValuePickerControl)b)._picker.ItemsSource = (IList)n);

    /// <summary>
    /// Two-way by default, so a choice made in the picker reaches the bound source without a Mode
    /// on the binding.
    /// </summary>
    public static readonly BindableProperty SelectedItemProperty =
        BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(LabelValuePickerControl), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, _, n) => ((LabelValuePickerControl)b)._picker.SelectedItem = n);

    private readonly Label _label = new() { FontSize = 14 };
    private readonly Picker _picker = new();

    public LabelValuePickerControl()
    {
        _label.SetDynamicResource(Label.TextColorProperty, "Neutral-700");
        // Writing SelectedItem here calls back into the picker with the same item; a bindable
        // property raises no change when set to an equal value, so the round trip stops there.
        _picker.SelectedIndexChanged += (_, _) => SelectedItem = _picker.SelectedItem;
        Children.Add(_label);
        Children.Add(_picker);
    }

    public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }

    public IList Items { get => (IList)GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }

    public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
}
