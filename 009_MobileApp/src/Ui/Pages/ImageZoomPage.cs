/*
 * Shows one image full-page and keeps the device in landscape while the page is open. The
 * constructor builds the layout, records whether the device was already landscape, then forces
 * landscape. The image comes from the container's FileLink and loads into an SfImageEditor with
 * its toolbar hidden. A button overlaid on the image toggles full screen by switching the
 * navigation bar. Cleanup puts the device back in portrait only if it was not landscape on entry.
 * Cleanup runs when the page is destroyed or when it loses its parent.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Logic.Services;
using MobileApp.PlatformsHooks;
using MobileApp.Ui.Containers;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Elements;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Views;
using Syncfusion.Maui.ImageEditor;
using System;

namespace MobileApp.Ui.Pages;

public class ImageZoomPage : ContentPageExtended
{
    private ImageContainer imageContainer;
    private DesignStylePage designStylePage;
    /// <summary>
    /// True when the page must return the device to portrait on cleanup; false if the device was
    /// already landscape when the page opened.
    /// </summary>
    private bool restorePortrait;
    /// <summary>
    /// Tracks the full-screen toggle, so cleanup knows whether the navigation bar was changed.
    /// </summary>
    private bool isFullScreen;
    private ButtonDefault buttonFullScreen;
    private Color backgroundColor;
    /// <summary>
    /// Set by either teardown path; OnParentSet uses it to avoid a second cleanup once the destroy
    /// hook has run.
    /// </summary>
    private bool isDestroyed = false;
    private string elementImage;

    public ImageZoomPage(INavigation navigation, ImageContainer imageContainer, string elementImage, DesignStylePage designStylePage, Color backgroundColor) : base(navigation, designStylePage)
    {
        this.imageContainer = imageContainer;
        this.designStylePage = designStylePage;
        this.backgroundColor = backgroundColor; 
        this.elementImage = elementImage; 

        BuildLayout();

        IDeviceHook deviceHook = DependencyService.Get<IDeviceHook>();
        // Example: opened in portrait, IsLandscape is false, so restorePortrait stays true and
        // cleanup later forces portrait; opened in landscape, it becomes false and cleanup leaves
        // orientation alone.
        restorePortrait = true;
        if (deviceHook.IsLandscape())
            restorePortrait = false;
        deviceHook.ForceLandscape();

        ForceLandscape = true;

        // Runs cleanup at once if isDestroyed is already set when construction finishes.
        if (isDestroyed)
        {
            CleanUp();
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        UiHelper.RefreshNavigationAndStatusBar();
    }

    private void BuildLayout()
    {
        // Row 0 takes all free space; row 1 is auto-sized and nothing is placed in it, because
        // both children default to row 0.
        Grid layout = new Grid
        {
            Margin = 0,
            Padding = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
            },
            BackgroundColor = backgroundColor
        };

        SfImageEditor imageEditor = new SfImageEditor
        {
            ShowToolbar = false,
            BackgroundColor = backgroundColor,
        };
        // new Uri throws if FileLink is null or not an absolute URI, so the container must carry a
        // full link.
        imageEditor.Source = ImageSource.FromUri(new Uri(imageContainer.FileLink));

        layout.Add(imageEditor);

        // Shares row 0 with the editor; End/Start alignment pins this 40x40 button over the
        // editor's top-right corner.
        buttonFullScreen = new ButtonDefault(designStylePage)
        {
            WidthRequest = 40,
            HeightRequest = 40,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Start,
            ImageSource = new FontImageSource
            {
                FontFamily = "FA-Solid",
                Glyph = "\uf424",
                Size = 20,
                Color = Colors.White
            },
            BackgroundColor = Colors.Black
        };
        buttonFullScreen.Clicked += ButtonFullScreen_Clicked;
        layout.Add(buttonFullScreen);

        Content = layout;
    }

    private void ButtonFullScreen_Clicked(object sender, EventArgs e)
    {
        // Receives the state from before the toggle: entering full screen passes false, leaving it
        // passes true.
        UiHelper.SetHasNavigationBarSafeWithShell(this, isFullScreen);

        isFullScreen = !isFullScreen;
        // The icon is rebuilt on each click so its glyph matches the new state.
        buttonFullScreen.ImageSource = new FontImageSource
        {
            FontFamily = "FA-Solid",
            Glyph = isFullScreen ? "\uf422" : "\uf424",
            Size = 20,
            Color = Colors.White
        };
    }

    protected override void PageDestroyedHook()
    {
        base.PageDestroyedHook();
        isDestroyed = true;
        CleanUp();
    }

    private void CleanUp()
    {
        // Orientation and navigation-bar restoration happen only when the page forced landscape
        // from portrait.
        if (restorePortrait)
        {
            IDeviceHook deviceHook = DependencyService.Get<IDeviceHook>();
            deviceHook.ForcePortrait();
            // If the user left while in full screen, the navigation bar is reset here, and on
            // Android the menu shell's nav bar is made visible again.
            if (isFullScreen && NavigationState.NavigationMenu != null)
            {
                UiHelper.SetHasNavigationBarSafe(this, false);
                if (NavigationState.NavigationMenu != null && LogicHelper.IsCurrentPlatformAndroid)
                {
                    Shell.SetNavBarIsVisible(NavigationState.NavigationMenu, true);
                }
            }
        }
    }

    protected override void OnParentSet()
    {
        // The parent is cleared on removal; the first such call marks the page destroyed, and a
        // later one after the destroy hook returns without running base or cleanup.
        if (Parent == null)
        {
            if (isDestroyed)
                return;
            else
                isDestroyed = true;
        }

        base.OnParentSet();

        if (Parent == null)
        {
            CleanUp();
        }
    }
}
