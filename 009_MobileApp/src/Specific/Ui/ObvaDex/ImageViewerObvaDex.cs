/*
 * Shows one picture full screen on a black background, with a close button laid over its top-right
 * corner. ImageViewerObvaDex is the outer page: it hides the navigation bar and hosts a single
 * FullImagePage, which does all the layout work. FullImagePage loads the picture either from a URL
 * held in the element or from an ImageSource handed in by the caller. The close button pops the
 * page off the shared navigation stack, so the viewer has to have been pushed onto
 * NavigationState.NavigationPage.
 */
using System;
using FFImageLoading.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui.ObvaDex
{
    public class ImageViewerObvaDex : AdsPage
    {
        public ImageViewerObvaDex(DataContentPageElement imageElement, bool trueUrl, ImageSource imageSource = null) : base(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            BackgroundColor = Color.Black;
            NavigationPage.SetHasNavigationBar(this, false);

            // The picture, the source choice and the close button all come from the child page;
            // this outer page only supplies the black frame and the hidden navigation bar.
            Children.Add(new FullImagePage(imageElement, trueUrl, imageSource));
        }
    }

    public class FullImagePage : ContentPageExtended
    {
        private readonly DesignStylePage designStylePage;
        private readonly PageBase pageBase;
        private readonly bool trueUrl;
        private readonly ImageSource imageSource;

        /// <summary>
        /// The element is used for its design style and, in BuildLayout, for its Image URL; trueUrl
        /// and imageSource are stored first because BuildLayout reads them.
        /// </summary>
        public FullImagePage(DataContentPageElement element, bool trueUrl, ImageSource imageSource = null) : base(element.DesignStylePageSafe())
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            this.trueUrl = trueUrl;
            this.imageSource = imageSource;
            designStylePage = element.DesignStylePageSafe();
            pageBase = new PageBase(this, true, element.DesignStylePageSafe());
            BuildLayout(element);
        }

        private void BuildLayout(DataContentPageElement element)
        {
            var generalGridLayout = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black,
                ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), } },
                RowDefinitions = new RowDefinitionCollection() { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } }
            };

            // AspectFit with a device-sized request scales the whole picture into the screen
            // without cropping, so black bars fill any spare space.
            var image = new CachedImage()
            {
                HeightRequest = UiHelper.DeviceHeight,
                WidthRequest = UiHelper.DeviceWidth,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(0)
            };

            ImageSource src = null;

            // element.Image takes priority, so a caller that passes an ImageSource must leave
            // Image null for that source to be shown; if both are null the image stays empty and
            // only the close button appears.
            if (element.Image != null)
            {
                // With trueUrl the string is already an absolute URI; otherwise it is a relative
                // path that ExternalApi.PictureAbsolutePath turns into a full address before it is
                // parsed.
                var uri = trueUrl ? new Uri(element.Image) : new Uri(ExternalApi.PictureAbsolutePath(element.Image));
                src = new UriImageSource() { Uri = uri, CachingEnabled = true, CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan };

                image.Source = src;
            }
            else if (imageSource != null)
            {
                src = imageSource;
                image.Source = src;
            }

            generalGridLayout.Children.Add(image, 0, 0);

            var plusButtonSize = 30;
            // The top margin adds the device status bar height only for the platform that
            // DeviceOnPlatform's first argument stands for, so the button clears the status bar
            // there; every platform gets an extra 5 units on top and 5 on the right.
            var marginPlus = new Thickness(
                0,
                UiHelper.DeviceOnPlatform(
                    Xamarin.Forms.DependencyService.Get<IDeviceHook>().StatusBarHeight(), 0, 0) + 5,
                5,
                0);
            var closeButton = new ImageDefault()
            {
                HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Margin = marginPlus, HeightRequest = plusButtonSize, WidthRequest = plusButtonSize,
                Source = PlatformHelper.Picture("close")
            };
            var tapCloseImageRecognizer = new TapGestureRecognizer();
            tapCloseImageRecognizer.Tapped += async (sender, args) =>
            {
                // A second tap within the checker's window is ignored, so a quick double tap
                // cannot pop two pages.
                if (!DoubleTapChecker.CheckDoubleTap())
                    return;

                await NavigationState.NavigationPage.PopAsync(false);
            };
            closeButton.GestureRecognizers.Add(tapCloseImageRecognizer);
            // Adding the button to the same cell after the image puts it on top of the image,
            // pinned by its End/Start options to the top-right corner.
            generalGridLayout.Children.Add(closeButton, 0, 0);

            Content = generalGridLayout;
        }
    }
}
