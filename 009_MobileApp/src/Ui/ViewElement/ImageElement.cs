/*
 * Displays a single content image, scaled to fit and sized from the page's design style, and
 * optionally opens a full-screen viewer when tapped. The constructor validates its arguments and
 * starts the asynchronous layout, which sets the content once the image view has been built.
 */
using FFImageLoading.Forms;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Logic.Service;
using MobileApp.Ui.Container;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Pages;
using Xamarin.Forms;
using System;

namespace MobileApp.Ui.ViewElement
{
    public class ImageElement : ContentView
    {
        private IViewElementParent parent;

        public ImageElement(IViewElementParent parent, DataContentPageElement element)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // An element with no image leaves the view empty; the parent is not stored and no
            // layout is built.
            if (string.IsNullOrEmpty(element.Image))
            {
                return;
            }

            this.parent = parent;          

            BuildLayout(element);
        }

        /// <summary>
        /// Runs as async void from the constructor, so the constructor returns before the image
        /// exists, and size, padding and content are applied only after the await; exceptions here
        /// never reach the caller. The picture is requested cropped to the device width rounded to
        /// an int, so 411.4 becomes 411.
        /// </summary>
        private async void BuildLayout(DataContentPageElement element)
        {
            float deviceWidth = UiHelper.DeviceWidth;

            View mediaImage = await UiHelper.BuildImage(element.Image, ExternalApi.PictureAbsolutePathCropWidth(element.Image, (int)Math.Round(deviceWidth), -1), Aspect.AspectFit);

            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Start;

            HeightRequest = element.DesignStylePageSafe().Image.DisplayHeightPlatform;
            // Width follows the parent's maximal width, not the device width used for the crop.
            WidthRequest = parent.MaximalWidth();
            BackgroundColor = DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Image.BackgroundColor);
            Padding = element.DesignStylePageSafe().PaddingPlatform;
            
            //If image is a svg than it will not be enabled, because of a crash.
            if (!(mediaImage is XamSvg.XamForms.SvgImage) && element.SingleImageViewerEnabled)
            {				
                TapGestureRecognizer imageTapGestureRecognizer = new TapGestureRecognizer();
                imageTapGestureRecognizer.Tapped += (sender, args) =>
                {
                    NavigationState.NavigationPage.PushAsync(new ImageViewerPage(element));
                };
                mediaImage.GestureRecognizers.Add(imageTapGestureRecognizer);
            }

            Content = mediaImage;
        }
    }
}
