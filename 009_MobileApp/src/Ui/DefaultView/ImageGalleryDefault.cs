/*
 * Image gallery whose height comes from the page's gallery style, or from its plain image style
 * when the gallery style is null.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Controls;

namespace MobileApp.Ui.DefaultView
{
    public class ImageGalleryDefault : ImageGallery
    {
        public ImageGalleryDefault(DesignStylePage designStylePage)
        {
            HeightRequest = designStylePage.ImageGallery?.DisplayHeightPlatform ?? designStylePage.Image.DisplayHeightPlatform;
        }
    }
}
