/*
 * Draws a check box from a Button wrapped in a Border. The button's fill shows the checked or
 * unchecked color, and its glyph image shows the tick by being colored TickColor when checked and
 * transparent when not. The Border provides the outer stroke, and its padding and background form
 * an inner ring around the button. Each property setter returns early on an unchanged value, then
 * stores the field and pushes the value into the button or the border at once, so changes made
 * after construction show immediately. A click toggles IsChecked, which updates the visuals and
 * raises IsCheckedChanged followed by PropertyChanged.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace MobileApp.Ui.Controls;

public class CheckBoxContentView : ContentView
{
    private bool isChecked;
    private Microsoft.Maui.Graphics.Color checkedColor = Microsoft.Maui.Graphics.Colors.CornflowerBlue;
    private Microsoft.Maui.Graphics.Color uncheckedColor = Microsoft.Maui.Graphics.Colors.White;
    private Microsoft.Maui.Graphics.Color outerBorderColor = Microsoft.Maui.Graphics.Colors.Gray;
    private Microsoft.Maui.Graphics.Color innerBorderColor = Microsoft.Maui.Graphics.Colors.WhiteSmoke;
    private Microsoft.Maui.Graphics.Color tickColor = Microsoft.Maui.Graphics.Colors.DarkGray;
    /// <summary>
    /// Stays 0 and sets no size request until Dimension is assigned.
    /// </summary>
    private double dimension;
    /// <summary>
    /// The defaults for both widths, 1, are applied to the border in the constructor.
    /// </summary>
    private int outerBorderWidth = 1;
    private int innerBorderWidth = 1;
    /// <summary>
    /// Starts at 0, so assigning 0 returns early and leaves the border's default shape in place.
    /// </summary>
    private int cornerRadius;
    private readonly Microsoft.Maui.Controls.Border border;
    private readonly Microsoft.Maui.Controls.Button impl;

    public event EventHandler<CheckedChangedEventArgs> IsCheckedChanged;

    public CheckBoxContentView()
    {
        base.Margin = 0;
        base.Padding = 0;

        // The box starts unchecked, so the button starts with the unchecked fill.
        impl = new Microsoft.Maui.Controls.Button
        {
            BorderWidth = 0,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = 0,
            Padding = 0,
            BackgroundColor = this.UncheckedColor
        };
        // The glyph starts transparent, so an unchecked box shows no tick; its size stays 12
        // whatever Dimension is.
        impl.ImageSource = new FontImageSource()
        {
            FontFamily = "FA-Solid",
            Glyph = "✓",
            Size = 12,
            Color = Microsoft.Maui.Graphics.Colors.Transparent
        };
        // The padding exposes the border background between the stroke and the button; with the
        // default width of 1, this gives a 1-unit ring in InnerBorderColor.
        border = new Microsoft.Maui.Controls.Border()
        {
            Content = impl,
            Padding = this.InnerBorderWidth,
            BackgroundColor = this.InnerBorderColor,
            Stroke = this.OuterBorderColor,
            StrokeThickness = this.OuterBorderWidth
        };
        impl.Clicked += (sender, e) =>
        {
            // A disabled view ignores clicks, but code can still set IsChecked.
            if (!this.IsEnabled)
                return;
            this.IsChecked = !this.IsChecked;
        };
        base.Content = border;
    }

    public bool IsChecked
    {
        get => this.isChecked;
        set
        {
            // An unchanged value raises no events; this also ends the round trip when
            // CheckBoxAdapter writes the same value back.
            if (this.isChecked == value)
                return;
            this.isChecked = value;
            // Fill and tick color are recomputed from the current color properties.
            impl.BackgroundColor = this.IsChecked ? this.CheckedColor : this.UncheckedColor;
            (impl.ImageSource as FontImageSource).Color = this.IsChecked ? this.TickColor : Microsoft.Maui.Graphics.Colors.Transparent;
            // IsCheckedChanged is raised before PropertyChanged.
            IsCheckedChanged?.Invoke(this, new CheckedChangedEventArgs(value));
            this.OnPropertyChanged(nameof(IsChecked));
        }
    }

    public Microsoft.Maui.Graphics.Color CheckedColor
    {
        get => this.checkedColor;
        set
        {
            // The static Equals treats two nulls as equal and a single null as different.
            if (Equals(this.checkedColor, value))
                return;
            this.checkedColor = value;
            // Only the fill of the current state changes now; changing the other state's color
            // shows at the next toggle.
            impl.BackgroundColor = this.IsChecked ? this.CheckedColor : this.UncheckedColor;
        }
    }

    public Microsoft.Maui.Graphics.Color UncheckedColor
    {
        get => this.uncheckedColor;
        set
        {
            if (Equals(this.uncheckedColor, value))
                return;
            this.uncheckedColor = value;
            impl.BackgroundColor = this.IsChecked ? this.CheckedColor : this.UncheckedColor;
        }
    }

    public Microsoft.Maui.Graphics.Color OuterBorderColor
    {
        get => this.outerBorderColor;
        set
        {
            if (Equals(this.outerBorderColor, value))
                return;
            this.outerBorderColor = value;
            border.Stroke = this.OuterBorderColor;
        }
    }

    public Microsoft.Maui.Graphics.Color InnerBorderColor
    {
        get => this.innerBorderColor;
        set
        {
            if (Equals(this.innerBorderColor, value))
                return;
            this.innerBorderColor = value;
            border.BackgroundColor = this.InnerBorderColor;
        }
    }

    public Microsoft.Maui.Graphics.Color TickColor
    {
        get => this.tickColor;
        set
        {
            // The tick is recolored only while checked; when unchecked the new color is kept for
            // the next check.
            if (Equals(this.tickColor, value))
                return;
            this.tickColor = value;
            (impl.ImageSource as FontImageSource).Color = this.IsChecked ? this.TickColor : Microsoft.Maui.Graphics.Colors.Transparent;
        }
    }

    public double Dimension
    {
        get => this.dimension;
        set
        {
            // Changing Dimension sets both the height and the width request, so the box stays
            // square, for example 25 by 25.
            if (this.dimension.Equals(value))
                return;
            this.dimension = value;
            this.HeightRequest = this.Dimension;
            this.WidthRequest = this.Dimension;
        }
    }

    public int OuterBorderWidth
    {
        get => this.outerBorderWidth;
        set
        {
            if (this.outerBorderWidth == value)
                return;
            this.outerBorderWidth = value;
            border.StrokeThickness = this.OuterBorderWidth;
        }
    }

    public int InnerBorderWidth
    {
        get => this.innerBorderWidth;
        set
        {
            if (this.innerBorderWidth == value)
                return;
            this.innerBorderWidth = value;
            // The inner width is the border padding, so a value of 3 leaves a 3-unit ring around
            // the button.
            border.Padding = this.InnerBorderWidth;
        }
    }

    public int CornerRadius
    {
        get => this.cornerRadius;
        set
        {
            if (this.cornerRadius == value)
                return;
            this.cornerRadius = value;
            // Every change installs a new rounded rectangle with the new radius.
            border.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
            {
                CornerRadius = this.CornerRadius
            };
        }
    }
}
