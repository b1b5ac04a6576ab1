/*
 * Carousel with thumbnails whose height comes from the page's image gallery style, which must
 * therefore be non-null.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Controls;

namespace MobileApp.Ui.DefaultView
{
    public class ImageCarouselWithThumbnailsDefault : ImageCarouselWithThumbnails
    {
        public ImageCarouselWithThumbnailsDefault(DesignStylePage designStylePage)
        {
            HeightRequest = designStylePage.ImageGallery.DisplayHeightPlatform;
        }
    }
}
