/*
 * Builds a single full-screen image page. The element's image path is turned into an absolute URI
 * and loaded through a cached image view fitted inside a black grid, and the page's waiting
 * indicator is hidden once loading stops.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using MobileApp.Logic;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Extension;
using MobileApp.Logic.Service;
using MobileApp.Helpers;
using MobileApp.Ui.Helper;
using System;

namespace MobileApp.Ui.Pages
{
    public class ImageViewerPage : ContentPageExtended
    {
        PageBase pageBase;

        public ImageViewerPage(DataContentPageElement element) : base(element.DesignStylePageSafe())
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            this.pageBase = new PageBase(this, true, element.DesignStylePageSafe());

            // new Uri throws if PictureAbsolutePath does not yield an absolute URI string.
            var pictureUrl = new Uri(ExternalApi.PictureAbsolutePath(element.Image));
            ImageSource source = pictureUrl;

            var cachedImage = new CachedImage
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit,
                Source = source,
                CacheDuration = LogicConstants.ImageCacheForPictureTimeSpan,
                LoadingPlaceholder = "loading.png",
                ErrorPlaceholder = "logo_square.png"
            };
            // Watches for IsLoading changes and hides the waiting indicator when it turns false,
            // which covers a finished load as well as one that ends on the error placeholder.
            cachedImage.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "IsLoading")
                {
                    if (!((CachedImage)sender).IsLoading)
                        pageBase.HideWaiting();
                }
            };
            ContentView contentView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = cachedImage
            };

            // PreparePanel receives the black grid, and its result becomes the page content.
            Content = pageBase.PreparePanel(new Grid
            {
                BackgroundColor = Color.Black,
                Children = { contentView }
            }, true);
        }
    }
}
