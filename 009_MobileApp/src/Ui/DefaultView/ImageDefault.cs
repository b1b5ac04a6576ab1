/*
 * Cached image with its height and background taken from the page image style, the shared picture
 * cache duration, and bundled placeholder images for loading and for failure.
 */
using FFImageLoading.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using Xamarin.Forms;

namespace MobileApp.Ui.DefaultView
{
    public class ImageDefault : CachedImage
    {
        /// <summary>
        /// Uses the current data content's default page. With no current content, a null page
        /// reaches the other constructor and its first access throws.
        /// </summary>
        public ImageDefault() : this(LogicState.CurrentDataContent?.DesignStyleSafe().PageDefault)
        {
        }

        public ImageDefault(DesignStylePage designStylePage)
        {
            HeightRequest = designStylePage.Image.DisplayHeightPlatform;
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Image.BackgroundColor);
            
            CacheDuration = LogicConstants.ImageCacheForPictureTimeSpan;
            LoadingPlaceholder = "loading.png";
            ErrorPlaceholder = "logo_square.png";
        }
    }
}
