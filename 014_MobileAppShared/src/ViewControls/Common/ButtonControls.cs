/*
 * Defines reusable buttons and tiles that expose their settings as bindable properties and forward
 * each change, through a propertyChanged callback, onto private child views built in the
 * constructor. Setting a property therefore updates the visible child at once, but the callback
 * runs only when the value differs from the previous one, so a declared default is not pushed to
 * the child until a real change. Taps reach commands in three ways: through an inner Button's
 * Command, through a gesture bound to TapCommand, or through Tap, which checks availability first.
 */
using System.Windows.Input;

namespace MobileApp.Shared.ViewControls.Common;

/// <summary>
/// A button with an optional icon before or after the text ("LeadingIcon"/"TrailingIcon").
/// </summary>
public class ExtendedButton : Button
{
    /// <summary>
    /// Any value other than exactly "TrailingIcon", including null or "LeadingIcon", puts the image
    /// on the left, and 8 is the spacing between image and text. Because the callback runs only on
    /// a change, an IconPosition that is never set leaves the Button's own ContentLayout in place.
    /// </summary>
    public static readonly BindableProperty IconPositionProperty =
        BindableProperty.Create(nameof(IconPosition), typeof(string), typeof(ExtendedButton), "LeadingIcon",
            propertyChanged: (b, _, n) => ((Button)b).ContentLayout = new ButtonContentLayout(n as string == "TrailingIcon" ? ButtonContentLayout.ImagePosition.Right : ButtonContentLayout.ImagePosition.Left, 8));

    public string IconPosition { get => (string)GetValue(IconPositionProperty); set => SetValue(IconPositionProperty, value); }
}

/// <summary>
/// The main (gradient) button; while IsLoading it shows a spinner and takes no taps.
/// </summary>
public class BackgroundImageButton : Grid
{
    /// <summary>
    /// Each property of this Grid only forwards its new value to the inner _button, so the button
    /// itself carries the text, command, parameter and image.
    /// </summary>
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(BackgroundImageButton), propertyChanged: (b, _, n) => ((BackgroundImageButton)b)._button.Text = (string)n);

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(BackgroundImageButton), propertyChanged: (b, _, n) => ((BackgroundImageButton)b)._button.Command = (ICommand)n);

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(BackgroundImageButton), propertyChanged: (b, _, n) => ((BackgroundImageButton)b)._button.CommandParameter = n);

    public static readonly BindableProperty ImageSourceProperty =
        BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(BackgroundImageButton), propertyChanged: (b, _, n) => ((BackgroundImageButton)b)._button.ImageSource = (ImageSource)n);

    /// <summary>
    /// The string is passed on unchanged, and ExtendedButton turns it into a ContentLayout.
    /// </summary>
    public static readonly BindableProperty IconPositionProperty =
        BindableProperty.Create(nameof(IconPosition), typeof(string), typeof(BackgroundImageButton), "LeadingIcon", propertyChanged: (b, _, n) => ((BackgroundImageButton)b)._button.IconPosition = (string)n);

    public static readonly BindableProperty IsLoadingProperty =
        BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(BackgroundImageButton), false, propertyChanged: (b, _, n) => ((BackgroundImageButton)b).OnLoading((bool)n));

    /// <summary>
    /// The description goes onto the inner button rather than the Grid, so it sits on the element
    /// that receives the taps.
    /// </summary>
    public static readonly BindableProperty AccessibilityNameProperty =
        BindableProperty.Create(nameof(AccessibilityName), typeof(string), typeof(BackgroundImageButton), propertyChanged: AccessibilityNamePropertyChanged);

    /// <summary>
    /// Created with the field, so the propertyChanged callbacks that reach into it always find an
    /// instance.
    /// </summary>
    private readonly ExtendedButton _button = new();
    /// <summary>
    /// Hidden and fixed at 24 by 24; as the second child in the same Grid cell it is drawn over the
    /// button.
    /// </summary>
    private readonly Spinner _spinner = new() { IsVisible = false, WidthRequest = 24, HeightRequest = 24 };

    public BackgroundImageButton()
    {
        // Dynamic resources follow resource changes at run time; the keys must exist in the app's
        // resources for the colors to apply.
        _button.SetDynamicResource(VisualElement.BackgroundColorProperty, "Primary-600");
        _button.SetDynamicResource(Button.TextColorProperty, "White");
        Children.Add(_button);
        Children.Add(_spinner);
    }

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }

    public string IconPosition { get => (string)GetValue(IconPositionProperty); set => SetValue(IconPositionProperty, value); }

    public bool IsLoading { get => (bool)GetValue(IsLoadingProperty); set => SetValue(IsLoadingProperty, value); }

    public string AccessibilityName { get => (string)GetValue(AccessibilityNameProperty); set => SetValue(AccessibilityNameProperty, value); }

    /// <summary>
    /// The button inside, for pages that listen to its taps.
    /// </summary>
    public Button Button => _button;

    private void OnLoading(bool loading)
    {
        // The button stays visible at half opacity under the spinner, and InputTransparent lets
        // taps pass through it, so its Command does not run while loading. Example: IsLoading true
        // gives a visible spinner, blocked input and opacity 0.5; false hides the spinner and
        // restores opacity 1.
        _spinner.IsVisible = loading;
        _button.InputTransparent = loading;
        _button.Opacity = loading ? 0.5 : 1;
    }

    private static void AccessibilityNamePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // newValue as string turns null or a non-string value into null, and that null is what
        // gets set as the description.
        SemanticProperties.SetDescription(((BackgroundImageButton)bindable)._button, newValue as string);
    }
}

/// <summary>
/// A tile: icon, name and description that runs TapCommand when tapped (when available); a
/// spinner while the count is being fetched and a dot when there is news.
/// </summary>
public class ActionControl : Border
{
    public static readonly BindableProperty NameProperty =
        BindableProperty.Create(nameof(Name), typeof(string), typeof(ActionControl), propertyChanged: (b, _, n) => ((ActionControl)b)._name.Text = (string)n);

    public static readonly BindableProperty DescriptionProperty =
        BindableProperty.Create(nameof(Description), typeof(string), typeof(ActionControl), propertyChanged: (b, _, n) => ((ActionControl)b)._description.Text = (string)n);

    public static readonly BindableProperty IconProperty =
        BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(ActionControl), propertyChanged: (b, _, n) => ((ActionControl)b)._icon.Source = (ImageSource)n);

    /// <summary>
    /// An unavailable tile is drawn at half opacity and Tap refuses to run its command; the default
    /// true keeps new tiles fully opaque and tappable.
    /// </summary>
    public static readonly BindableProperty IsAvailableProperty =
        BindableProperty.Create(nameof(IsAvailable), typeof(bool), typeof(ActionControl), true, propertyChanged: (b, _, n) => ((ActionControl)b).Opacity = (bool)n ? 1 : 0.5);

    /// <summary>
    /// Only the spinner follows this flag; the dot in the same cell is driven by SimpleBadge, so
    /// both can show at once.
    /// </summary>
    public static readonly BindableProperty IsCountingProperty =
        BindableProperty.Create(nameof(IsCounting), typeof(bool), typeof(ActionControl), false, propertyChanged: (b, _, n) => ((ActionControl)b)._spinner.IsVisible = (bool)n);

    public static readonly BindableProperty TapCommandProperty =
        BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(ActionControl));

    public static readonly BindableProperty BadgeProperty =
        BindableProperty.Create(nameof(Badge), typeof(int), typeof(ActionControl), 0);

    /// <summary>
    /// SimpleBadge alone decides whether the red dot is visible.
    /// </summary>
    public static readonly BindableProperty SimpleBadgeProperty =
        BindableProperty.Create(nameof(SimpleBadge), typeof(bool), typeof(ActionControl), false, propertyChanged: (b, _, n) => ((ActionControl)b)._badge.IsVisible = (bool)n);

    private readonly Label _name = new() { FontAttributes = FontAttributes.Bold };
    private readonly Label _description = new();
    private readonly Image _icon = new() { WidthRequest = 32, HeightRequest = 32 };
    private readonly Spinner _spinner = new() { IsVisible = false, WidthRequest = 24, HeightRequest = 24 };
    /// <summary>
    /// An 8 by 8 box with corner radius 4 is drawn as a small red circle.
    /// </summary>
    private readonly BoxView _badge = new() { IsVisible = false, WidthRequest = 8, HeightRequest = 8, CornerRadius = 4, Color = Colors.Red };

    public ActionControl()
    {
        Padding = new Thickness(12);
        // The icon and the status cell take their natural width, and the name and description take
        // all the width left between them.
        var grid = new Grid { ColumnDefinitions = [new(GridLength.Auto), new(GridLength.Star), new(GridLength.Auto)], ColumnSpacing = 12 };
        grid.Add(_icon, 0);
        grid.Add(new VerticalStackLayout { Children = { _name, _description } }, 1);
        // Spinner and dot share one nested Grid and overlap in the last column.
        grid.Add(new Grid { Children = { _spinner, _badge } }, 2);
        Content = grid;

        var tap = new TapGestureRecognizer();
        // The gesture goes through Tap instead of binding the command directly, so availability
        // and CanExecute are checked on every tap.
        tap.Tapped += (_, _) => Tap();
        GestureRecognizers.Add(tap);
    }

    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }

    public string Description { get => (string)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }

    public ImageSource Icon { get => (ImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }

    public bool IsAvailable { get => (bool)GetValue(IsAvailableProperty); set => SetValue(IsAvailableProperty, value); }

    public bool IsCounting { get => (bool)GetValue(IsCountingProperty); set => SetValue(IsCountingProperty, value); }

    public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }

    public int Badge { get => (int)GetValue(BadgeProperty); set => SetValue(BadgeProperty, value); }

    public bool SimpleBadge { get => (bool)GetValue(SimpleBadgeProperty); set => SetValue(SimpleBadgeProperty, value); }

    /// <summary>
    /// Runs the command, unless the tile is unavailable.
    /// </summary>
    public void Tap()
    {
        // Both CanExecute and Execute get null as the parameter. A null command, an unavailable
        // tile or CanExecute returning false each make the tap do nothing.
        if (IsAvailable && TapCommand?.CanExecute(null) == true)
        {
            TapCommand.Execute(null);
        }
    }
}

/// <summary>
/// A large square action button (icon and name) on a background image.
/// </summary>
public class LargeActionControl : Border
{
    public static readonly BindableProperty NameProperty =
        BindableProperty.Create(nameof(Name), typeof(string), typeof(LargeActionControl), propertyChanged: (b, _, n) => ((LargeActionControl)b)._name.Text = (string)n);

    /// <summary>
    /// The description is set on the control itself rather than on its name label.
    /// </summary>
    public static readonly BindableProperty AccessibilityNameProperty =
        BindableProperty.Create(nameof(AccessibilityName), typeof(string), typeof(LargeActionControl), propertyChanged: (b, _, n) => SemanticProperties.SetDescription(b, (string)n));

    public static readonly BindableProperty IconProperty =
        BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(LargeActionControl), propertyChanged: (b, _, n) => ((LargeActionControl)b)._icon.Source = (ImageSource)n);

    public static readonly BindableProperty BackgroundImageSourceProperty =
        BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(LargeActionControl), propertyChanged: (b, _, n) => ((LargeActionControl)b)._background.Source = (ImageSource)n);

    public static readonly BindableProperty TapCommandProperty =
        BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(LargeActionControl));

    private readonly Label _name = new() { HorizontalTextAlignment = TextAlignment.Center };
    private readonly TintedImage _icon = new() { WidthRequest = 32, HeightRequest = 32 };
    /// <summary>
    /// AspectFill covers the whole tile and crops the image where its proportions differ from the
    /// tile's.
    /// </summary>
    private readonly Image _background = new() { Aspect = Aspect.AspectFill };

    public LargeActionControl()
    {
        // The background image is added first, so the icon and name stack is drawn on top of it in
        // the same Grid cell.
        Content = new Grid { Children = { _background, new VerticalStackLayout { Padding = new Thickness(12), Spacing = 8, Children = { _icon, _name } } } };
        var tap = new TapGestureRecognizer();
        // Binding to this control's own TapCommand keeps the gesture's command current whenever
        // TapCommand changes; unlike ActionControl, there is no availability flag here.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(TapCommand), source: this));
        GestureRecognizers.Add(tap);
    }

    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }

    public string AccessibilityName { get => (string)GetValue(AccessibilityNameProperty); set => SetValue(AccessibilityNameProperty, value); }

    public ImageSource Icon { get => (ImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }

    public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }

    public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
}

/// <summary>
/// An attachment: its name, tapped to open (downloaded ones are marked).
/// </summary>
public class AttachmentControl : Button
{
    /// <summary>
    /// Name is copied into the Button's Text, so a Text set directly is replaced by the next change
    /// of Name.
    /// </summary>
    public static readonly BindableProperty NameProperty =
        BindableProperty.Create(nameof(Name), typeof(string), typeof(AttachmentControl), propertyChanged: (b, _, n) => ((AttachmentControl)b).Text = (string)n);

    public static readonly BindableProperty IsDownloadedProperty =
        BindableProperty.Create(nameof(IsDownloaded), typeof(bool), typeof(AttachmentControl), false);

    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }

    public bool IsDownloaded { get => (bool)GetValue(IsDownloadedProperty); set => SetValue(IsDownloadedProperty, value); }
}
