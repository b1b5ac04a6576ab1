using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common.BottomSheet;
using MobileApp.Shared.ViewModels;
using DrameLix.App;
using DrameLix.Mvvm.Interfaces;
using DrameLix.Util;

namespace MobileApp.Shared.Views;

/// <summary>
/// Base of the app's pages: a page bound to its view model. Without one given, the view model is
/// the registered one named ViewModelName (the page's name with "Page" turned into "ViewModel").
/// The page hands its appearing to the view model, opens and closes its bottom sheets when the
/// view model asks, and sets the status bar the way the page declares.
/// </summary>
public class BaseContentPage : ContentPage, IAsyncContentPage
{
    public static readonly BindableProperty StatusBarColorProperty =
        BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(BaseContentPage));

    public static readonly BindableProperty IsDarkStatusBarProperty =
        BindableProperty.Create(nameof(IsDarkStatusBar), typeof(bool), typeof(BaseContentPage), false);

    private static readonly Lazy<Dictionary<string, Type>> ViewModelTypes = new(() => typeof(BaseContentPage).Assembly.GetTypes()
        .Where(type => !type.IsAbstract && typeof(IViewModel).IsAssignableFrom(type))
        .GroupBy(type => type.Name).ToDictionary(group => group.Key, group => group.First()));

    private IViewModel _boundViewModel;

    public BaseContentPage()
    {
        On<iOS>().SetUseSafeArea(UseSafeArea);
        var viewModel = ResolveViewModel(ViewModelName);
        if (viewModel != null)
        {
            ViewModel = viewModel;
            BindingContext = viewModel;
        }
    }

    public BaseContentPage(object viewModel)
    {
        On<iOS>().SetUseSafeArea(UseSafeArea);
        ViewModel = viewModel;
        BindingContext = viewModel;
    }

    protected object ViewModel { get; private set; }

    /// <summary>
    /// The colour of the status bar while this page is shown (the platform's app manager sets it).
    /// </summary>
    public Color StatusBarColor
    {
        get => (Color)GetValue(StatusBarColorProperty);
        set => SetValue(StatusBarColorProperty, value);
    }

    /// <summary>
    /// Light icons on a dark status bar.
    /// </summary>
    public bool IsDarkStatusBar
    {
        get => (bool)GetValue(IsDarkStatusBarProperty);
        set => SetValue(IsDarkStatusBarProperty, value);
    }

    /// <summary>
    /// The registered view model this page binds to when it is given none.
    /// </summary>
    public virtual string ViewModelName => GetType().Name.Replace("Page", "ViewModel");

    /// <summary>
    /// Whether the content keeps clear of the notch and the system bars.
    /// </summary>
    protected virtual bool UseSafeArea => true;

    /// <summary>
    /// The elements that screen readers and taps skip while a bottom sheet covers them.
    /// </summary>
    protected virtual IEnumerable<Element> GetElementsToHideBehindBottomSheet() => [];

    /// <summary>
    /// Opens the page's confirmation sheet (the first sheet holding a ConfirmationControl); a page
    /// without one asks the question in a dialog.
    /// </summary>
    protected virtual async Task OpenConfirmationBottomSheet()
    {
        var sheet = this.GetVisualTreeDescendants().OfType<BottomSheetControl>().FirstOrDefault(item => item.SheetContent is ConfirmationControl);
        if (sheet != null)
        {
            await sheet.OpenSheet();
            return;
        }

        if (BindingContext is BaseViewModel { Confirmation: { } confirmation })
        {
            var confirmed = await DisplayAlertAsync(confirmation.Title, confirmation.Info, confirmation.ConfirmText ?? Localization.AppResources.general_confirm, Localization.AppResources.general_cancel);
            var command = confirmed ? confirmation.ConfirmCommand : confirmation.CancelCommand;
            command?.Execute(null);
        }
    }

    /// <summary>
    /// A link tapped in one of the page's web views opens outside the app (browser, mail, phone)
    /// instead of inside the page.
    /// </summary>
    protected void HandleWebViewNavigation(WebNavigatingEventArgs e)
    {
        if (e.NavigationEvent != WebNavigationEvent.NewPage || !Uri.TryCreate(e.Url, UriKind.Absolute, out var uri) || uri.Scheme is not ("http" or "https" or "mailto" or "tel"))
        {
            return;
        }

        e.Cancel = true;
        _ = Launcher.Default.OpenAsync(uri);
    }

    /// <summary>
    /// Binds what the XAML cannot: called each time the page gets a new binding context.
    /// </summary>
    protected virtual void UpdateBindings()
    {
    }

    /// <summary>
    /// While a sheet is open the elements behind it are left out of taps and screen readers.
    /// </summary>
    internal void HideBehindBottomSheet(bool hide)
    {
        foreach (var element in GetElementsToHideBehindBottomSheet())
        {
            if (element is Microsoft.Maui.Controls.VisualElement visual)
            {
                visual.InputTransparent = hide;
                AutomationProperties.SetIsInAccessibleTree(visual, !hide);
            }
        }
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (_boundViewModel is BaseViewModel previous)
        {
            previous.OpenConfirmationInteraction.Requested -= OnOpenConfirmationRequested;
            previous.CloseBottomSheetInteraction.Requested -= OnCloseBottomSheetRequested;
        }

        _boundViewModel = BindingContext as IViewModel;
        if (_boundViewModel is BaseViewModel current)
        {
            current.OpenConfirmationInteraction.Requested += OnOpenConfirmationRequested;
            current.CloseBottomSheetInteraction.Requested += OnCloseBottomSheetRequested;
        }

        UpdateBindings();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        PreferencesUtils.Set("StatusBarIsDarkColor", IsDarkStatusBar);
        if (StatusBarColor != null)
        {
            ResolveAppManager()?.SetStatusBarColor(StatusBarColor, IsDarkStatusBar);
        }
        if (BindingContext is IAsyncContentPageViewModel viewModel)
        {
            await viewModel.OnAppearing(this);
        }
    }

    protected override async void OnDisappearing()
    {
        base.OnDisappearing();
        if (BindingContext is IAsyncContentPageViewModel viewModel)
        {
            await viewModel.OnDisappearing(this);
        }
    }

    private async void OnOpenConfirmationRequested(object sender, EventArgs e)
    {
        await OpenConfirmationBottomSheet();
    }

    private async void OnCloseBottomSheetRequested(object sender, EventArgs e)
    {
        foreach (var sheet in this.GetVisualTreeDescendants().OfType<BottomSheetControl>().Where(sheet => sheet.IsOpen))
        {
            await sheet.CloseSheet();
        }
    }

    private static IAppManager ResolveAppManager()
    {
        try
        {
            return DependencyUtils.GetDependency<IAppManager>();
        }
        catch (NullReferenceException)
        {
            return null;
        }
    }

    /// <summary>
    /// The registered view model of that name; null when none is (or no app is built yet).
    /// </summary>
    private static object ResolveViewModel(string name)
    {
        if (name == null || !ViewModelTypes.Value.TryGetValue(name, out var type))
        {
            return null;
        }

        try
        {
            return DependencyUtils.GetDependency(type);
        }
        catch (NullReferenceException)
        {
            return null;
        }
    }
}
