using DrameLix.Util;
using MobileApp.Shared.Views;

namespace MobileApp.Shared.ViewControls.BottomSheet;

/// <summary>
/// A sheet that slides over the page from the bottom, holding SheetContent (ContentHeight high);
/// closed it takes no room. Tapping the shade around it closes it.
/// </summary>
public class BottomSheetControl : Grid
{
    public static readonly BindableProperty SheetContentProperty =
        BindableProperty.Create(nameof(SheetContent), typeof(View), typeof(BottomSheetControl), propertyChanged: (b, _, n) => ((BottomSheetControl)b)._sheet.Content = (View)n);

    public static readonly BindableProperty ContentHeightProperty =
        BindableProperty.Create(nameof(ContentHeight), typeof(double), typeof(BottomSheetControl), -1d, propertyChanged: (b, _, n) => ((BottomSheetControl)b)._sheet.HeightRequest = (double)n);

    private readonly Border _sheet = new() { VerticalOptions = LayoutOptions.End, Padding = new Thickness(16) };

    public BottomSheetControl()
    {
        IsVisible = false;
        var shade = new BoxView { Color = Colors.Black, Opacity = 0.4 };
        var tap = new TapGestureRecognizer();
        tap.Tapped += async (_, _) => await CloseSheet();
        shade.GestureRecognizers.Add(tap);
        _sheet.SetDynamicResource(BackgroundColorProperty, "White");
        Children.Add(shade);
        Children.Add(_sheet);
    }

    public View SheetContent { get => (View)GetValue(SheetContentProperty); set => SetValue(SheetContentProperty, value); }

    public double ContentHeight { get => (double)GetValue(ContentHeightProperty); set => SetValue(ContentHeightProperty, value); }

    public bool IsOpen => IsVisible;

    public event EventHandler Opened;

    public event EventHandler Closed;

    public Task OpenSheet()
    {
        return Dispatcher.DispatchAsync(() =>
        {
            IsVisible = true;
            this.GetParent<BaseContentPage>()?.HideBehindBottomSheet(true);
            Opened?.Invoke(this, EventArgs.Empty);
        });
    }

    public Task CloseSheet()
    {
        return Dispatcher.DispatchAsync(() =>
        {
            IsVisible = false;
            this.GetParent<BaseContentPage>()?.HideBehindBottomSheet(false);
            Closed?.Invoke(this, EventArgs.Empty);
        });
    }
}

/// <summary>
/// Base of what a bottom sheet shows: it binds its controls again each time it gets a new binding
/// context (the page's view model).
/// </summary>
public class BottomSheetContentControl : ContentView
{
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        BindControls();
    }

    protected virtual void BindControls()
    {
    }
}
