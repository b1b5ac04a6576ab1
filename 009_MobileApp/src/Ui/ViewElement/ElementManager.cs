/*
 * Builds the view for one content element from its type and subtype, checking the cases in a fixed
 * order where the first match wins. Some types also need data to be present, such as a Url, a
 * linked page Id, or a configured custom API link; an element that fails its check falls through
 * to the later cases. Any request that no case accepts, including a null type, yields an empty
 * view. Map elements with route or region overlays first wait, behind a progress dialog, for their
 * route points.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Resources;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
    public static class ElementManager
    {
        public static async Task<View> CreateViewElement(IViewElementParent parent, ElementType? elementType, ElementSubType? elementSubtype,
            DataContentPageElement element, DataContentPageElement[] news, ContentPageExtended page = null, CheckRequest checkRequest = null)
        {

            // A null type is returned as an empty view before any other check.
            if (elementType == null)
                return new EmptyElement();
            if (elementType == ElementType.Text)
                return new TextElement(element);

            // This subtype check runs before the general List case, so an image-gallery List never
            // becomes a ListElement.
            if (elementType == ElementType.List && elementSubtype == ElementSubType.ImageGallery)
                return new ImageGalleryElement(parent, element);

            // List types need either an element or a news array. When news is given, it supplies
            // the items and the final flag is true; otherwise the element's own Childs are used.
            if ((elementType == ElementType.List || elementType == ElementType.EventsList ||
                 elementType == ElementType.GeolocationList) && (element != null || news != null))
                return new ListElement(element, parent, news ?? element?.Childs, news != null);

            // Html also receives the page argument, which News does not.
            if (elementType == ElementType.Html)
                return new WebElement(parent, elementType.Value, element, page);

            if (elementType == ElementType.Url)
                return await WebElement.BuildJSWebElement(parent, element, null);

            // Same builder as Url, but with the check request and the extra true flag.
            if (elementType == ElementType.WebElementIntern)
                return await WebElement.BuildJSWebElement(parent, element, checkRequest, true);

            if (elementType == ElementType.News)
                return new WebElement(parent, elementType.Value, element);

            if (elementType == ElementType.Image)
                return new ImageElement(parent, element);

            if (elementType == ElementType.Tile)
                return new TileElement(parent, element);

            if (elementType == ElementType.BarcodeReader)
                return new BarecodeReaderElement(parent, element);

            if (elementType == ElementType.GalleryOnlyForPictures)
            {
                // Only the carousel-with-thumbnails subtype changes the result; any other subtype,
                // or none, builds an ImageGalleryElement.
                if (elementSubtype.HasValue && elementSubtype.Value == ElementSubType.ImageCarouselWithThumbnailsGallery)
                    return new ImageCarouselWithThumbnailsElement(element);
                return new ImageGalleryElement(parent, element);
            }

            // A link without an element or with an empty Url falls through to the later cases.
            if ((elementType == ElementType.Link || elementType == ElementType.ShareLink) && element != null && !string.IsNullOrEmpty(element.Url))
                return new LinkElement(parent, element);

            // A LinkedPageId of zero means no target, so the element falls through.
            if (elementType == ElementType.InternalLink && element != null && element.LinkedPageId != 0)
                return new InternalLinkElement(parent, element);

            if (elementType == ElementType.Map)
            {
                var progressDialogHook = DependencyService.Get<IProgressDialogHook>();
                // Only route and region overlays wait for route data and show a progress dialog;
                // other map overlays are built at once.
                var downloadWithAllRoutes = element.MapOverlayType == MapContentType.Route || element.MapOverlayType == MapContentType.Region;
                if (downloadWithAllRoutes)
                    progressDialogHook.Show(GlobalResources.DownloadInProgress, GlobalResources.MapRoutes, true, true);
                // Polls every 500 ms until the route entry for this element has at least one point,
                // for at most the time an API call may take; a route whose points never arrive (or
                // that has no entry) is then built without them.
                var polls = 0;
                // The poll count is capped at twice the API timeout in seconds, because each poll
                // waits half a second.
                while (downloadWithAllRoutes && polls++ < ApiCaller.CallTimeoutInSeconds * 2 && !(LogicState.CurrentDataContent.RouteMapElements.GetValueOrDefault(element.Id) is { } mapRoute && mapRoute.Points.Any()))
                {
                    await Task.Delay(500);
                }
                // The dialog is hidden whether the points arrived or the wait ran out.
                if (downloadWithAllRoutes)
                    progressDialogHook.Hide();
                return MapElement.MapElementBuilder(parent, element, page);
            }

            if (elementType == ElementType.Audio)
                return new AudioElement(element);

            // Login is built only when a custom API link is configured; otherwise it falls through
            // to the empty view.
            if (!string.IsNullOrEmpty(LogicState.CurrentDataContent.CustomApiLink) && elementType == ElementType.Login)
                return new LoginElement(parent, element, false);
            return new EmptyElement();
        }
    }

    /// <summary>
    /// Placeholder view with no content, returned for every type that is unknown or lacks its data.
    /// </summary>
    public class EmptyElement : ContentView
    {
    }
}
