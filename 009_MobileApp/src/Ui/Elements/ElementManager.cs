/*
 * Turns one page element description into the view that displays it, choosing by element type and,
 * for some types, by subtype, URL, linked page id or a configured custom API link. The checks run
 * in a fixed order and the first match wins; a missing type, an unmatched type or an incomplete
 * element yields an empty placeholder view. Route and region maps may first wait asynchronously
 * for their points to appear in shared logic state, showing and hiding a progress dialog on the
 * parent meanwhile.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Pages;
using MobileApp.Ui.Pages.Extended;
using MobileApp.Ui.TemplateSelectors;
using MobileApp.Backend;
using MobileApp.DataObjects.Enums;
using MobileApp.PlatformControls;
using MobileApp.Translations;
using MobileApp.Ui.Containers;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Popus;
using Mopups.Services;
using System;
using System.Collections.Generic;
using MobileApp.Ui.BoundControls;
using CommunityToolkit.Maui.Views;
using MobileApp.Logic.Helpers;
using MobileApp.Logic.Services;
using Syncfusion.Maui.Calendar;
using static Microsoft.Maui.Controls.Internals.Profile;
using MobileApp.DataObjects;
using System.Web;

namespace MobileApp.Ui.Elements;

public static class ElementManager
{
    /// <summary>
    /// Only the map branch actually awaits anything; every other branch returns synchronously
    /// inside the completed task.
    /// </summary>
    public static async Task<View> CreateViewElement(INavigation navigation, IViewElementParent parent, ElementType? elementType,
        ElementSubType? elementSubtype, DataContentPageElement element, DataContentPageElement[] news = null, ContentPageExtended page = null, CheckRequest checkRequest = null)

    {
        if (!elementType.HasValue) return new EmptyElement();

        if (elementType == ElementType.Text)
            return new TextElement(element);

        // A list is built only when there is an element or a news array; news, when given,
        // replaces the element's children as the items, and the last argument tells the list it is
        // showing news. With both null, the list types fall through every later check and end as
        // an empty element.
        if ((elementType == ElementType.List || elementType == ElementType.EventsList || elementType == ElementType.GeolocationList) && (element != null || news != null))
            return new ListElement(navigation, element, parent,
                news != null
                    ? news
                    : element != null
                        ? element.Childs
                        : null, news != null);

        if (elementType == ElementType.Html)
            return new WebElement(navigation, parent, elementType.Value, element, page);

        // Url and WebElementIntern use the same builder; only the internal variant passes the
        // check request and the true flag.
        if (elementType == ElementType.Url)
            return WebElement.BuildJSWebElement(navigation, parent, element, null, false);

        if (elementType == ElementType.WebElementIntern)
            return WebElement.BuildJSWebElement(navigation, parent, element, checkRequest, true);

        if (elementType == ElementType.News)
            return new WebElement(navigation, parent, elementType.Value, element);

        if (elementType == ElementType.Image)
            return new ImageElement(navigation, parent, element);

        if (elementType == ElementType.Tile)
            return new TileElement(navigation, parent, element);

        if (elementType == ElementType.BarcodeReader)
            return new BarecodeReaderElement(navigation, parent, element);

        if (elementType == ElementType.Carousel)
            return new CarouselElement(navigation, parent, element);

        if (elementType == ElementType.GalleryOnlyForPictures)
        {
            // Only the thumbnail-carousel subtype gets the carousel; any other or missing subtype
            // gets the plain gallery.
            if (elementSubtype.HasValue && elementSubtype == ElementSubType.ImageCarouselWithThumbnailsGallery)
            {
                return new ImageCarouselWithThumbnailsElement(navigation, parent, element);
            }
            return new ImageGalleryElement(navigation, parent, element);
        }

        // Links without a URL, and internal links whose linked page id is 0, fall through to the
        // empty element.
        if ((elementType == ElementType.Link || elementType == ElementType.ShareLink) && element != null && !string.IsNullOrEmpty(element.Url))
            return new LinkElement(navigation, parent, element);

        if (elementType == ElementType.InternalLink && element != null && element.LinkedPageId != 0)
            return new InternalLinkElement(navigation, parent, element);

        if (elementType == ElementType.Map)
        {
            // Only route and region overlays depend on downloaded points; the element is
            // dereferenced here, so a null element throws for maps.
            var showProgressDialog = element.MapOverlayType == MapContentType.Route ||
                                     element.MapOverlayType == MapContentType.Region;

            if (showProgressDialog)
            {
                // A route not yet present in the dictionary counts as 0 points.
                var pointsCount = MobileApp.Logic.LogicState.CurrentDataContent.RouteMapElements
                        .ContainsKey(element.Id)
                        ? MobileApp.Logic.LogicState.CurrentDataContent.RouteMapElements[element.Id]?.Points.Count
                        : 0;

                // The dialog is shown, and the wait below entered, only when a parent exists and
                // no points are present yet; otherwise waiting is skipped entirely.
                if (parent != null && pointsCount == 0)
                {
                    parent.ProgressDialogShow(Translations.GlobalResources.DownloadInProgress,
                        Translations.GlobalResources.MapRoutes, true, false);
                }
                else
                {
                    showProgressDialog = false;
                }
            }

            // Polls every 500 ms until the route has points, for at most the time an API call may
            // take; a route whose points never arrive is then built without them.
            var polls = 0;
            // The counter is compared before it is incremented; with a timeout of 10 seconds, for
            // example, the loop runs at most 20 times, about 10 seconds in total.
            while (showProgressDialog && polls++ < ApiCaller.CallTimeoutInSeconds * 2)
            {
                var pointsCount = MobileApp.Logic.LogicState.CurrentDataContent.RouteMapElements
                        .ContainsKey(element.Id)
                        ? MobileApp.Logic.LogicState.CurrentDataContent.RouteMapElements[element.Id]?.Points.Count
                        : 0;

                if (pointsCount != 0) break;

                await Task.Delay(500);
            }

            // Reaching here with the flag still true means the dialog was shown, so it is hidden
            // exactly once.
            if (showProgressDialog && parent != null) parent.ProgressDialogHide();

            return MapElement.MapElementBuilder(parent, element, page);
        }

        if (elementType == ElementType.Audio)
            return new AudioElement(navigation, element);

        // A login element is produced only when a custom API link is configured; otherwise it
        // becomes an empty element.
        if (!string.IsNullOrEmpty(MobileApp.Logic.LogicState.CurrentDataContent.CustomApiLink) &&
            elementType == ElementType.Login) return new LoginElement(navigation, parent, element);

        return new EmptyElement();
    }
}

/// <summary>
/// Placeholder view with no content, returned for missing, incomplete or unsupported elements.
/// </summary>
public class EmptyElement : ContentView
{
}
