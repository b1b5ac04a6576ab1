/*
 * Builds the views of the navigation flyout: MenuHeader assembles a one-column grid with an
 * optional share icon, then either the content name label or a banner image, then an account
 * button for logged-in users, while MenuFooter shows the installed version and build. Styles come
 * from the current data content's design style, read anew on each call. The builder keeps the
 * navigation it was given so the account button can push the registration page. It also keeps the
 * banner image so that a delayed main-thread retry can widen it to the flyout header once that
 * header has been laid out.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Messaging;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Services;
using MobileApp.Specific.Ui;
using MobileApp.Translations;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation.Events;
using MobileApp.Ui.Pages;

namespace MobileApp.Ui.Navigation;

public class NavigationMenuBuilder
{
    /// <summary>
    /// Height of the first header row when a share link exists; the share icon's height is derived
    /// from it.
    /// </summary>
    private static int shareIconSize = 32;
    /// <summary>
    /// Banner image from the last HeaderLogoForMenu call, resized later by RetrieveMenuWidth.
    /// </summary>
    private View          bannerImage;
    /// <summary>
    /// Used by MyAccountButtonClicked to push the registration page; set by MenuHeader or
    /// ChangeNavigation, so one of them must run before the account button is tapped.
    /// </summary>
    private INavigation   navigation;

    public static MenuEntryCell LastSelectedCell { get; set; }

    /// <summary>
    /// Replaces the stored navigation without rebuilding the header, so an existing account button
    /// pushes onto the new navigation.
    /// </summary>
    public void ChangeNavigation(INavigation navigation)
    {
        this.navigation = navigation;
    }

    public object MenuHeader(INavigation navigation)
    {
        this.navigation = navigation;
        var designStyle = LogicState.CurrentDataContent.DesignStyleSafe();

        var grid = new Grid
                   {
                       Padding = new Thickness(0,0,0,0)
                   };
        grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
        grid.RowSpacing    = 0;
        grid.ColumnSpacing = 0;
        // Row 0 is the share row and collapses to zero height when there is no share link; rows 1
        // and 2 size to their content, which is the title or banner and then the account button.
        grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(string.IsNullOrEmpty(LogicState.CurrentDataContent.ShareLink) ? 0 : shareIconSize)});
        grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
        grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});

        if (!string.IsNullOrEmpty(LogicState.CurrentDataContent.ShareLink))
        {
            // The icon is tinted with the banner background, falling back to the common menu
            // background when no banner style is defined.
            var employeeIconBackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuBanner?.BackgroundColor ?? designStyle.MenuCommon.BackgroundColor);
            var share = new ImageDefault(designStyle.PageDefault)
                        {
                            HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, Aspect = Aspect.AspectFit, Margin = new Thickness(0, 5, 5, 0)
                          , Source = LogicHelper.IsCurrentPlatformAndroid ? PlatformHelper.Picture("share_android", employeeIconBackgroundColor) : PlatformHelper.Picture("share", employeeIconBackgroundColor)
                        };
            // Fits the icon inside row 0: 32 minus the top margin 5, minus the bottom margin 0 and
            // minus 2 more gives a height of 25.
            share.HeightRequest = shareIconSize - share.Margin.Top - share.Margin.Bottom - 2;
            var shareTap = new TapGestureRecognizer();
            // Opens the system share sheet with the share text and link, then records an analytics
            // event after the share request completes.
            shareTap.Tapped += async (s, e) =>
                               {
                                   await Share.Default.RequestAsync(new ShareTextRequest
                                                                    {
                                                                        Text = "Northwind App"
                                                                        , Title = LogicState.CurrentDataContent.ShareText
                                                                        , Uri   = LogicState.CurrentDataContent.ShareLink
                                                                    });
                                   UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.UserAction, AnalyticsEvent.EventName.UserAction.ShareApplication, "Url: " + LogicState.CurrentDataContent.ShareLink);
                               };

            share.GestureRecognizers.Add(shareTap);
            grid.Add(share, 0, 0);
        }

        // A visible banner colors the whole grid and later takes row 1; otherwise row 1 shows the
        // content name as a text title.
        if (designStyle.MenuBanner != null && designStyle.MenuBanner.IsVisible)
        {
            grid.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuBanner.BackgroundColor);
        }
        else
        {
            grid.Add(LabelForMenu, 0, 1);
        }

        if (Settings.IsLoggedIn)
        {
            var AccountButton = new ButtonDefault(designStyle.PageDefault)
                                {
                                    HorizontalOptions = LayoutOptions.Fill,
                                    VerticalOptions   = LayoutOptions.Start,
                                    HeightRequest     = SpecificUiConstants.ButtonHeight,
                                    Margin            = new Thickness(0, 6),
                                    Text              = GlobalResources.Account
                                };
            AccountButton.Command = new Command(() => MyAccountButtonClicked());
            grid.Add(AccountButton, 0, 2);
        }

        // Same condition as the check above, so the banner goes into row 1 exactly when the name
        // label was not added there.
        if (LogicState.CurrentDataContent.DesignStyleSafe().MenuBanner != null && LogicState.CurrentDataContent.DesignStyleSafe().MenuBanner.IsVisible)
        {
            var carrouselImages = HeaderLogoForMenu();
            grid.Add(carrouselImages, 0, 1);
        }

        return grid;
    }

    /// <summary>
    /// Builds a new footer grid on every read, showing the installed version and build in small
    /// subtitle-colored text; the bottom padding is chosen per platform through DeviceOnPlatform,
    /// either 25 or 0.
    /// </summary>
    public static object MenuFooter
    {
        get
        {
            var deviceHook       = DependencyService.Get<PlatformsHooks.IDeviceHook>();
            var designStyle      = LogicState.CurrentDataContent.DesignStyleSafe();

            var grid = new Grid
                       {
                           BackgroundColor   = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.BackgroundColor),
                           HorizontalOptions = LayoutOptions.Fill,
                           VerticalOptions   = LayoutOptions.Start,
                           ColumnDefinitions = new ColumnDefinitionCollection
                                               {
                                                   new ColumnDefinition
                                                   {
                                                       Width = new GridLength(1, GridUnitType.Star)
                                                   }
                                               },
                           RowDefinitions = new RowDefinitionCollection
                                            {
                                                new RowDefinition
                                                {
                                                    Height = new GridLength(1, GridUnitType.Auto)
                                                }
                                            },
                           Padding = new Thickness(0, 0, 0, Helpers.UiHelper.DeviceOnPlatform<int>(25, 0))
                       };

            grid.Add(new LabelDefault(designStyle.PageDefault)
                     {
                         Margin                  = 5,
                         HorizontalTextAlignment = TextAlignment.Center,
                         VerticalTextAlignment   = TextAlignment.Start,
                         TextColor               = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.ItemSubtitleTextColor),
                         FontSize                = DesignStyleHelper.TextSizePlatform("Micro", typeof(Label)),
                         Text                    = "v" + deviceHook.InstalledApplicationVersion() + " - Build " + deviceHook.InstalledApplicationBuild()
                     });

            return grid;
        }
    }


    /// <summary>
    /// Exposes the menu entries of the single MenuSelection that NavigationState creates on first
    /// use.
    /// </summary>
    public static ObservableCollection<MenuEntry> MenuItems => NavigationState.MenuSelection.MenuItems;

    /// <summary>
    /// Creates a new label on each access, so each header gets its own instance: the content name
    /// centered in a 44-high row.
    /// </summary>
    private static LabelDefault LabelForMenu => new LabelDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
                                         {
                                             Text                  = LogicState.CurrentDataContent.Name,
                                             VerticalOptions       = LayoutOptions.Start,
                                             HorizontalOptions     = LayoutOptions.Fill,
                                             HorizontalTextAlignment = TextAlignment.Center,
                                             HeightRequest         = 44,
                                             FontSize              = 23,
                                             VerticalTextAlignment = TextAlignment.Center,
                                             TextColor             = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemTitleTextColor),
                                             BackgroundColor       = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemBackgroundColor)
                                         };

    /// <summary>
    /// Asks the menu to hide through the messenger before pushing the registration page onto the
    /// stored navigation.
    /// </summary>
    private void MyAccountButtonClicked()
    {
        WeakReferenceMessenger.Default.Send(new InternalEvent
                                            {
                                                Parameter = false, Message = "HideMenu"
                                            });

        ContentPageExtended registrationPage = new RegistrationPage(navigation);
        navigation.PushAsync(registrationPage);
    }

    /// <summary>
    /// Returns a container at the banner's platform height; the image inside is kept in bannerImage
    /// so RetrieveMenuWidth can resize it later.
    /// </summary>
    private ContentView HeaderLogoForMenu()
    {
        var banner = LogicState.CurrentDataContent.DesignStyleSafe().MenuBanner;

        var content = new ContentView
                      {
                          HeightRequest = banner.HeightPlatform,
                          HorizontalOptions = LayoutOptions.Fill,
                          BackgroundColor   = DesignStyleHelper.ConvertFromHex(banner.BackgroundColor)
                      };

        var aspect = Aspect.AspectFit;

        // FillZone takes precedence over IsFullWidth; with neither set, the image keeps its aspect
        // ratio inside the zone.
        if (banner.FillZone) { aspect = Aspect.AspectFill; }
        else if (banner.IsFullWidth) { aspect = Aspect.Fill; }

        bannerImage = Helpers.UiHelper.BuildImage(banner.BannerPath,
                                                  Logic.Services.ExternalApi.PictureAbsolutePath(banner.BannerPath),
                                                  aspect);

        bannerImage.HeightRequest = banner.HeightPlatform;

        // Initial width estimate scaled from the device width, for example a width of 375 on iOS
        // gives 300; it is only applied to full-width or fill-zone banners and is replaced once
        // the real flyout width is known.
        var menuBannerWidth = LogicHelper.IsCurrentPlatformiOS ? (Helpers.UiHelper.DeviceWidth * 300 / 375) : (Helpers.UiHelper.DeviceWidth * 296 / 360);
        if (banner.IsFullWidth || banner.FillZone)
        {
            bannerImage.WidthRequest = menuBannerWidth;
        }

        bannerImage.HorizontalOptions = banner.IsFullWidth || banner.FillZone ? LayoutOptions.Start : LayoutOptions.Center;
        bannerImage.VerticalOptions   = banner.IsFullWidth || banner.FillZone ? LayoutOptions.Start : LayoutOptions.Center;
        bannerImage.BackgroundColor   = DesignStyleHelper.ConvertFromHex(banner.BackgroundColor);

        content.Content = bannerImage;

        // The flyout header has no width yet while it is being built, so the real width is read
        // 100 ms later on the main thread.
        Task.Delay(100).ContinueWith(task => UiHelper.BeginInvokeOnMainThreadSafe(RetrieveMenuWidth));

        return content;
    }

    /// <summary>
    /// For full-width or fill-zone banners, copies the laid-out flyout header width onto the banner
    /// image, rescheduling itself every 100 ms while the header is missing or still has zero width.
    /// </summary>
    private void RetrieveMenuWidth()
    {
        var banner = LogicState.CurrentDataContent.DesignStyleSafe().MenuBanner;

        if (banner.IsFullWidth || banner.FillZone)
        {
            if (NavigationState.NavigationMenu.FlyoutHeader != null && ((View)NavigationState.NavigationMenu.FlyoutHeader).Width > 0)
            {
                if (bannerImage != null)
                {
                    bannerImage.WidthRequest = ((View)NavigationState.NavigationMenu.FlyoutHeader).Width;
                }
            }
            else
            {
                Task.Delay(100).ContinueWith(task => UiHelper.BeginInvokeOnMainThreadSafe(RetrieveMenuWidth));
            }
        }
    }
}
