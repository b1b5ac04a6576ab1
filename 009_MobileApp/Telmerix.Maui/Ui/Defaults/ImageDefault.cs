using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Defaults
{
    /// <summary>
    /// Picture in the image style of the page's design (height, background), cached as the content's
    /// pictures are, as the Xamarin.Forms generation's DefaultView.ImageDefault.
    /// </summary>
    public class ImageDefault : CachedImage
    {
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

    /// <summary>
    /// Picture gallery with thumbnails, as high as the page's gallery style says.
    /// </summary>
    public class ImageCarouselWithThumbnailsDefault : MobileApp.Ui.Controls.ImageCarouselWithThumbnails
    {
        public ImageCarouselWithThumbnailsDefault(DesignStylePage designStylePage)
        {
            HeightRequest = designStylePage.ImageGallery.DisplayHeightPlatform;
        }
    }

    /// <summary>
    /// Popup page whose background (hex colour, e.g. "#00000080") shades the page below.
    /// </summary>
    public class PopupPageDefault : Mopups.Pages.PopupPage
    {
        public PopupPageDefault(string backgroundColor)
        {
            BackgroundColor = Color.FromArgb(backgroundColor);
        }
    }
}
