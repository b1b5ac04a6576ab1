/*
 * Shows one image full screen on a black background, with a close button over its top-right
 * corner. PrepareMediaImageViewer builds the private FullImagePage, turns off its navigation bar
 * and returns it for the caller to display. Tapping the close button pops the page again through
 * NavigationLocal. The image comes from the element's Image string when that is set, otherwise
 * from the passed ImageSource, and is turned by the given rotation.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Logic.Services;
using MobileApp.PlatformsHooks;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Pages;

namespace MobileApp.Ui.Controls;

public static class MediaImageViewer
{
    /// <summary>
    /// trueUrl says whether imageElement.Image is already a full URL; rotation is in degrees and is
    /// applied to the image as it is.
    /// </summary>
    public static Page PrepareMediaImageViewer(INavigation navigation, DataContentPageElement imageElement, bool trueUrl,
        ImageSource imageSource, double rotation)
    {
        var page = new FullImagePage(navigation, imageElement, trueUrl, imageSource, rotation);
        UiHelper.SetHasNavigationBarSafe(page, false);
        return page;
    }

    private class FullImagePage : ContentPageExtended
    {
        private readonly DesignStylePage designStylePage;
        private readonly PageBase pageBase;
        private readonly bool trueUrl;
        private readonly ImageSource imageSource;
        private readonly double rotation;

        public FullImagePage(INavigation navigation, DataContentPageElement element, bool trueUrl,
            ImageSource imageSource, double rotation) : base(navigation, element.DesignStylePageSafe())
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            this.trueUrl = trueUrl;
            this.imageSource = imageSource;
            this.rotation = rotation;
     
            designStylePage = element.DesignStylePageSafe();
            pageBase = new PageBase(this, true, element.DesignStylePageSafe());
            BuildLayout(element);
        }

        private void BuildLayout(DataContentPageElement element)
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Colors.Black,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            var image = new Image
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = UiHelper.DeviceHeight,
                WidthRequest = UiHelper.DeviceWidth,
                Aspect = Aspect.AspectFit,
                Margin = 0
            };

            // element.Image takes priority over imageSource. With trueUrl it is parsed directly as
            // an absolute URI; otherwise ExternalApi.PictureAbsolutePath turns it into one first.
            // new Uri throws UriFormatException when the string is not a valid absolute URI. If
            // both are null, the image keeps no source and only the black grid shows.
            ImageSource? finalImageSource = null;

            if (element.Image != null)
            {
                var uriForImage = trueUrl ? new Uri(element.Image) : new Uri(ExternalApi.PictureAbsolutePath(element.Image));
                // Downloaded pictures are cached for LogicConstants.ImageCacheForPictureTimeSpan,
                // so reopening the same picture within that time can use the cached copy.
                finalImageSource = new UriImageSource
                {
                    Uri = uriForImage,
                    CachingEnabled = true,
                    CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan
                };
                image.Source = finalImageSource;
            }
            else if (imageSource != null)
            {
                finalImageSource = imageSource;
                image.Source = finalImageSource;
            }

            image.Rotation = rotation;
            // The image and the close button share cell 0,0. The button is added later, so it is
            // drawn on top, and its End/Start options pin it to the top-right.
            grid.Add(image, 0, 0);

            const int size = 30;
            // The top margin is 5 plus the value UiHelper.DeviceOnPlatform picks from the status
            // bar height and 0, which keeps the button below the status bar where that height
            // applies; the right margin is 5.
            var margin = new Thickness(
               0,
                UiHelper.DeviceOnPlatform(DependencyService.Get<IDeviceHook>().StatusBarHeight(), 0) + 5,
                5,
                0
            );

            var closeButton = new ImageDefault
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Margin = margin,
                HeightRequest = size,
                WidthRequest = size,
                Source = PlatformHelper.Picture("close")
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async delegate
                {
                    // Taps for which DoubleTapChecker.CheckDoubleTap returns false are dropped
                    // before any pop happens.
                    if (!DoubleTapChecker.CheckDoubleTap()) return;
                    await NavigationLocal.PopAsync(false);
                };

            closeButton.GestureRecognizers.Add(tapGestureRecognizer);
            grid.Add(closeButton, 0, 0);

            Content = grid;
        }
    }
}
