/*
 * Builds one row of the profile tab in a three-column grid: an icon, the text with an optional
 * description under it, and a chevron on the right. Text, Description and IconSource are copied
 * into the inner views when set. A tap anywhere on the row runs Command.
 */
using System.Windows.Input;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.ViewControls.Profile;

/// <summary>
/// A row of the profile tab: icon, text (and a description under it), tapped to run Command.
/// </summary>
public class ProfileItemControl : Grid
{
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(ProfileItemControl), propertyChanged: (b, _, n) => ((ProfileItemControl)b)._text.Text = (string)n);

    public static readonly BindableProperty DescriptionProperty =
        BindableProperty.Create(nameof(Description), typeof(string), typeof(ProfileItemControl), propertyChanged: (b, _, n) => ((ProfileItemControl)b).OnDescription((string)n));

    public static readonly BindableProperty IconSourceProperty =
        BindableProperty.Create(nameof(IconSource), typeof(ImageSource), typeof(ProfileItemControl), propertyChanged: (b, _, n) => ((ProfileItemControl)b)._icon.Source = (ImageSource)n);

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ProfileItemControl));

    private readonly Label _text = new() { VerticalOptions = LayoutOptions.Center };
    /// <summary>
    /// Hidden until a non-empty description arrives, so rows without one keep a single line of
    /// text.
    /// </summary>
    private readonly Label _description = new() { IsVisible = false };
    private readonly TintedImage _icon = new() { WidthRequest = 24, HeightRequest = 24 };

    public ProfileItemControl()
    {
        Padding = new Thickness(12, 16);
        ColumnSpacing = 12;
        // The auto columns size to the icon and the chevron, and the star column gives the
        // remaining width to the texts.
        ColumnDefinitions = [new(GridLength.Auto), new(GridLength.Star), new(GridLength.Auto)];
        this.Add(_icon, 0);
        this.Add(new VerticalStackLayout { Children = { _text, _description } }, 1);
        this.Add(new TintedImage { Source = "icon_chevron_right", WidthRequest = 16, HeightRequest = 16 }, 2);
        var tap = new TapGestureRecognizer();
        // No CommandParameter is set, so Command is executed with null; binding with this control
        // as source keeps the recognizer in step when Command changes.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
        GestureRecognizers.Add(tap);
    }

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

    public string Description { get => (string)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }

    public ImageSource IconSource { get => (ImageSource)GetValue(IconSourceProperty); set => SetValue(IconSourceProperty, value); }

    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    private void OnDescription(string description)
    {
        _description.Text = description;
        // A null or empty value hides the label again, so clearing a description collapses the row
        // back to one line.
        _description.IsVisible = !string.IsNullOrEmpty(description);
    }
}
