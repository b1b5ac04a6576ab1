/*
 * Shows a content element's child images in a gallery and opens a full-screen carousel of those
 * children when one of them is touched.
 */
using FFImageLoading.Forms;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic.Service;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Pages;
using System.Collections.ObjectModel;
using System.Linq;
using Diacritics.Extensions;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
    public class ImageGalleryElement : ImageGalleryDefault
    {
        private IViewElementParent parent;

        public ImageGalleryElement(IViewElementParent parent, DataContentPageElement element) : base(element.DesignStylePageSafe())
        {
            this.parent = parent;

            // The image containers, one per child in the children's order, are the gallery's items.
            var imageContainers = element.Childs
                .Select(item => new ImageContainer { FileLink = ExternalApi.PictureAbsolutePathCropWidthHeight(item.Image, -1, (int)HeightRequest, -1), FileName = item.Image, Element = item.SingleImageViewerEnabled? item : null })
                .ToList();
            // Because the items keep the children's order, a touch position maps straight back to
            // element.Childs; Element stays null for children without the single image viewer.
            ItemsSource = new ObservableCollection<ImageContainer>(imageContainers);

            // Opens the carousel over all children at the touched one, so position 2 opens at the
            // third child's id, whatever that child's viewer flag says.
            ImageTouch += (sender, args) =>
            {
                ImageViewerCarouselPage page = new ImageViewerCarouselPage(element.Childs, element.Childs[args.Position].Id);
                Container.NavigationState.NavigationPage.PushAsync(page);
            };
        }
    }
}
