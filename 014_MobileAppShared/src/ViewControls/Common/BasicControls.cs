/*
 * Provides small shared building blocks for pages and lists. Most of them own child views and push
 * changes of their bindable properties straight into those children from propertyChanged
 * callbacks, rather than through bindings. The two progress bars turn a step count or a percentage
 * text into the 0-to-1 fraction the base ProgressBar draws. EmptyState combines EmptyListView and
 * Spinner in one cell and shows only one of them at a time.
 */
using QuaroNo.Response;

namespace MobileApp.Shared.ViewControls.Common;

/// <summary>
/// The busy indicator.
/// </summary>
public class Spinner : ActivityIndicator
{
    public Spinner()
    {
        IsRunning = true;
        WidthRequest = 36;
        HeightRequest = 36;
        // The colour is a dynamic resource, so it follows later changes to the Primary-600
        // resource.
        SetDynamicResource(ColorProperty, "Primary-600");
    }
}

/// <summary>
/// A thin horizontal line between blocks.
/// </summary>
public class RuleControl : BoxView
{
    public RuleControl()
    {
        HeightRequest = 1;
        HorizontalOptions = LayoutOptions.Fill;
    }
}

/// <summary>
/// An icon drawn in one colour (TintColor).
/// </summary>
public class TintedImage : Image
{
    public static readonly BindableProperty TintColorProperty =
        BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintedImage));

    public Color TintColor
    {
        get => (Color)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }
}

/// <summary>
/// A content view in a border whose colour, thickness and corners can be bound (lists shape their
/// rows by position with it).
/// </summary>
public class ExtendedContentView : ContentView
{
    public static readonly BindableProperty BorderColorProperty =
        BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedContentView), propertyChanged: (b, _, n) => ((ExtendedContentView)b)._border.Stroke = (Color)n);

    /// <summary>
    /// Only the Top value becomes the stroke width. For example, new Thickness(2, 4) gives a stroke
    /// of 4.
    /// </summary>
    public static readonly BindableProperty BorderThicknessProperty =
        BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(ExtendedContentView), default(Thickness), propertyChanged: (b, _, n) => ((ExtendedContentView)b)._border.StrokeThickness = ((Thickness)n).Top);

    /// <summary>
    /// Each change builds a new RoundRectangle with the given radii.
    /// </summary>
    public static readonly BindableProperty CornerRadiusProperty =
        BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(ExtendedContentView), default(CornerRadius),
            propertyChanged: (b, _, n) => ((ExtendedContentView)b)._border.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = (CornerRadius)n });

    public static readonly BindableProperty ContentBackgroundColorProperty =
        BindableProperty.Create(nameof(ContentBackgroundColor), typeof(Color), typeof(ExtendedContentView), propertyChanged: (b, _, n) => ((ExtendedContentView)b)._border.BackgroundColor = (Color)n);

    /// <summary>
    /// The zero stroke draws no border until BorderThickness is set.
    /// </summary>
    private readonly Border _border = new() { StrokeThickness = 0 };

    public ExtendedContentView()
    {
        // The template puts the content inside the shared _border through a ContentPresenter.
        // Because the same _border instance is returned, the property callbacks above change the
        // border that is actually shown.
        ControlTemplate = new ControlTemplate(() =>
        {
            _border.Content = new ContentPresenter();
            return _border;
        });
    }

    public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }

    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }

    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }

    public Color ContentBackgroundColor { get => (Color)GetValue(ContentBackgroundColorProperty); set => SetValue(ContentBackgroundColorProperty, value); }
}

/// <summary>
/// How far a flow of steps is: step Progress of Total.
/// </summary>
public class ProgressBar : Microsoft.Maui.Controls.ProgressBar
{
    public static readonly BindableProperty TotalProperty =
        BindableProperty.Create(nameof(Total), typeof(int), typeof(ProgressBar), 0, propertyChanged: (b, _, _) => ((ProgressBar)b).Update());

    /// <summary>
    /// This hides the base double Progress with a step count. The base value is set only through
    /// Update.
    /// </summary>
    public new static readonly BindableProperty ProgressProperty =
        BindableProperty.Create(nameof(Progress), typeof(int), typeof(ProgressBar), 0, propertyChanged: (b, _, _) => ((ProgressBar)b).Update());

    public int Total { get => (int)GetValue(TotalProperty); set => SetValue(TotalProperty, value); }

    public new int Progress { get => (int)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }

    private void Update()
    {
        // The double cast avoids integer division. Progress 2 of Total 5 gives 0.4, and 7 of 5 is
        // clamped to 1. A Total of 0 or less gives 0 instead of dividing by zero.
        base.Progress = Total > 0 ? Math.Clamp((double)Progress / Total, 0, 1) : 0;
    }
}

/// <summary>
/// A progress bar that runs while something loads.
/// </summary>
public class CustomProgressBar : Microsoft.Maui.Controls.ProgressBar
{
    /// <summary>
    /// The progress as a percentage (0 to 100) in text.
    /// </summary>
    public static readonly BindableProperty ProgressValueProperty =
        BindableProperty.Create(nameof(ProgressValue), typeof(string), typeof(CustomProgressBar), propertyChanged: (b, _, n) =>
            ((CustomProgressBar)b).Progress = double.TryParse((string)n, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var percent) ? percent / 100 : 0);

    /// <summary>
    /// The setter parses the text with invariant culture and divides it by 100, so "45.5" gives
    /// 0.455. Null or unparsable text gives 0.
    /// </summary>
    public string ProgressValue { get => (string)GetValue(ProgressValueProperty); set => SetValue(ProgressValueProperty, value); }
}

/// <summary>
/// An icon and a text in the place of an empty list.
/// </summary>
public class EmptyListView : VerticalStackLayout
{
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(EmptyListView), propertyChanged: (b, _, n) => ((EmptyListView)b)._icon.Source = (ImageSource)n);

    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(EmptyListView), propertyChanged: (b, _, n) => ((EmptyListView)b)._text.Text = (string)n);

    private readonly TintedImage _icon = new() { HeightRequest = 48, WidthRequest = 48 };
    private readonly Label _text = new() { HorizontalTextAlignment = TextAlignment.Center };

    public EmptyListView()
    {
        Padding = new Thickness(16, 24);
        Spacing = 12;
        Children.Add(_icon);
        Children.Add(_text);
    }

    public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
}

/// <summary>
/// The empty list: a spinner while fetching, else the icon and the message.
/// </summary>
public class EmptyState : Border
{
    public static readonly BindableProperty IconSourceProperty =
        BindableProperty.Create(nameof(IconSource), typeof(ImageSource), typeof(EmptyState), propertyChanged: (b, _, n) => ((EmptyState)b)._view.Source = (ImageSource)n);

    public static readonly BindableProperty MessageProperty =
        BindableProperty.Create(nameof(Message), typeof(string), typeof(EmptyState), propertyChanged: (b, _, n) => ((EmptyState)b)._view.Text = (string)n);

    /// <summary>
    /// The default false matches the initial state, in which the spinner is hidden and the icon and
    /// message are shown.
    /// </summary>
    public static readonly BindableProperty IsFetchingProperty =
        BindableProperty.Create(nameof(IsFetching), typeof(bool), typeof(EmptyState), false, propertyChanged: (b, _, n) => ((EmptyState)b).OnFetching((bool)n));

    private readonly EmptyListView _view = new();
    private readonly Spinner _spinner = new() { IsVisible = false };

    public EmptyState()
    {
        // Both children share the grid's single cell, and OnFetching makes sure only one is
        // visible.
        Content = new Grid { Children = { _view, _spinner } };
    }

    public ImageSource IconSource { get => (ImageSource)GetValue(IconSourceProperty); set => SetValue(IconSourceProperty, value); }

    public string Message { get => (string)GetValue(MessageProperty); set => SetValue(MessageProperty, value); }

    public bool IsFetching { get => (bool)GetValue(IsFetchingProperty); set => SetValue(IsFetchingProperty, value); }

    private void OnFetching(bool fetching)
    {
        _spinner.IsVisible = fetching;
        _view.IsVisible = !fetching;
    }
}

/// <summary>
/// What a collection view shows without items.
/// </summary>
public class CollectionViewEmptyView : ContentView;

/// <summary>
/// A message widget of a list (info, warning or error), as the item's Type says.
/// </summary>
public class WidgetView : ContentView
{
    /// <summary>
    /// Each change replaces Content with a new label showing the value's ToString(). Null removes
    /// the content.
    /// </summary>
    public static readonly BindableProperty TypeProperty =
        BindableProperty.Create(nameof(Type), typeof(object), typeof(WidgetView), propertyChanged: (b, _, n) => ((WidgetView)b).Content = n == null ? null : new Label { Text = n.ToString(), Margin = new Thickness(16) });

    public object Type { get => GetValue(TypeProperty); set => SetValue(TypeProperty, value); }
}
