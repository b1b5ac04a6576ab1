/*
 * Wraps a check box that is chosen per platform: on Android it hosts the MAUI CheckBox, and
 * elsewhere it hosts a CheckBoxContentView built from a button. Only the matching inner control is
 * created, and every property branches on LogicHelper.IsCurrentPlatformAndroid to reach it.
 * IsCheckedInAdapterProperty mirrors the state in both directions. Changes from the inner control
 * are written into the bindable property, and changes to the bindable property are pushed into the
 * inner control. CheckedChanged re-raises the inner control's event, with the inner control as
 * sender.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MobileApp.Logic;

namespace MobileApp.Ui.Controls;

public class CheckBoxAdapter : ContentView
{
    /// <summary>
    /// Non-null only on Android; contentiOS is non-null only on other platforms.
    /// </summary>
    private CheckBox contentAndroid;
    private CheckBoxContentView contentiOS;
    private string checkBoxIdentifer;

    public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

    public CheckBoxAdapter()
    {
        if (LogicHelper.IsCurrentPlatformAndroid)
        {
            contentAndroid = new CheckBox();
            contentAndroid.CheckedChanged += (s, e) =>
            {
                // Updating the bindable property makes its callback write the same value back into
                // the check box, which leaves the state unchanged.
                SetValue(IsCheckedInAdapterProperty, contentAndroid.IsChecked);
                CheckedChanged?.Invoke(s, e);
            };
            Content = contentAndroid;
            // Returning here stops the button-based check box from being built on Android.
            return;
        }

        // A 25-unit square with no outer stroke and a transparent inner ring, so only the fill and
        // the tick show.
        contentiOS = new CheckBoxContentView()
        {
            Dimension = 25,
            OuterBorderWidth = 0,
            InnerBorderColor = Microsoft.Maui.Graphics.Colors.Transparent,
            CornerRadius = 1,
        };

        contentiOS.IsCheckedChanged += (s, e) =>
        {
            SetValue(IsCheckedInAdapterProperty, contentiOS.IsChecked);
            CheckedChanged?.Invoke(s, e);
        };
        Content = contentiOS;
    }

    public bool IsCheckedInAdapter
    {
        // Reads the inner control directly rather than the bindable property.
        get => LogicHelper.IsCurrentPlatformAndroid ? contentAndroid.IsChecked : contentiOS.IsChecked;
        set
        {
            if (LogicHelper.IsCurrentPlatformAndroid)
                contentAndroid.IsChecked = value;
            else
                contentiOS.IsChecked = value;

            // Keeps the bindable property in step so two-way bindings see changes made through
            // this setter.
            SetValue(IsCheckedInAdapterProperty, value);
        }
    }

    public Microsoft.Maui.Graphics.Color CheckedColor
    {
        // Android's CheckBox has a single Color, so this maps onto it.
        get => (LogicHelper.IsCurrentPlatformAndroid) ? contentAndroid.Color : contentiOS.CheckedColor;
        set
        {
            if (LogicHelper.IsCurrentPlatformAndroid)
                contentAndroid.Color = value;
            else
                contentiOS.CheckedColor = value;
        }
    }

    public Microsoft.Maui.Graphics.Color UncheckedColor
    {
        // On Android the getter returns the single check box Color and the setter does nothing;
        // the same holds for TickColor.
        get => (LogicHelper.IsCurrentPlatformAndroid) ? contentAndroid.Color : contentiOS.UncheckedColor;
        set
        {
            if (!LogicHelper.IsCurrentPlatformAndroid)
                contentiOS.UncheckedColor = value;
        }
    }

    public Microsoft.Maui.Graphics.Color TickColor
    {
        get => (LogicHelper.IsCurrentPlatformAndroid) ? contentAndroid.Color : contentiOS.TickColor;
        set
        {
            if (!LogicHelper.IsCurrentPlatformAndroid)
                contentiOS.TickColor = value;
        }
    }

    public string CheckBoxIdentifer { get => checkBoxIdentifer; set => checkBoxIdentifer = value; }

    /// <summary>
    /// Defaults to false and binds two-way unless a binding says otherwise.
    /// </summary>
    public static readonly BindableProperty IsCheckedInAdapterProperty = BindableProperty.Create(
        nameof(IsCheckedInAdapter),
        typeof(bool),
        typeof(CheckBoxAdapter),
        false,
        BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            // Pushes the new value into whichever inner control exists for the current platform.
            var adapter = (CheckBoxAdapter)bindable;
            if (LogicHelper.IsCurrentPlatformAndroid)
                adapter.contentAndroid.IsChecked = (bool)newValue;
            else
                adapter.contentiOS.IsChecked = (bool)newValue;
        });
}
