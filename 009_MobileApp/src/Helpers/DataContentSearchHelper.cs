using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Diacritics.Extensions;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.DataObjects;
using MobileApp.DataObjects.Helper;
using MobileApp.Logic;
using Newtonsoft.Json;

namespace MobileApp.Helpers
{
    /// <summary>
    /// Look for a element in a data content by:
    /// id, type, tags 
    /// </summary>
    public static class DataContentSearchHelper
    {
        #region Private members

        private static List<DataContentPageElement> foundPageElements;
        private static DataContentBasePageOrElement foundPageOrElement;
        /// <summary>
        /// Results are held in shared static fields, so every public lookup overwrites the previous
        /// one; calls are not safe to run concurrently and a result must be read before the next
        /// search.
        /// </summary>
        private static DataContentBasePageOrElement parentFoundPageOrElement;
        private static int depth;
        #endregion

        #region Public static methods
        #region Hierarchy depth

        /// <summary>
        /// get the DataContentPageElement or DataContentPageElement from Id that is good in CurrentDataContent memory class
        /// </summary>
        public static int GetHierarchyDepthFromId(DataContent currentDataContent, int id)
        {
            // Depth is left by the last search: the number of enclosing elements with children
            // between the page and the match. It is 0 when nothing is found.
            Search(currentDataContent, id);

            return depth;
        }

        #endregion

        #region DataContentBasePageOrElement

        /// <summary>
        /// get the DataContentPageElement or DataContentPageElement from Id that is good in CurrentDataContent memory class
        /// </summary>
        public static DataContentBasePageOrElement GetDataContentPageElementFromId(DataContent currentDataContent, int id)
        {
            Search(currentDataContent, id);

            return foundPageOrElement;
        }

        /// <summary>
        /// get Parent element is exist from Id that is good in currentDataContent memory class
        /// </summary>
        public static DataContentBasePageOrElement GetParentDataContentPageElementFromId(DataContent currentDataContent, int id)
        {
            // The parent field is cleared at the start of a search, so when the id is not
            // found, or is a negative page id, this returns null.
            Search(currentDataContent, id);
            return parentFoundPageOrElement;
        }

        /// <summary>
        /// get the source in research DataContentPage or DataContentPageElement giving his id
        /// and also the result of the parent element if exist
        /// id - looks for a dataContentPage
        /// id + looks for a dataContentPageElement
        /// </summary>
        private static void Search(DataContent currentDataContent, int id)
        {
            //looking for home page nul or found
            foundPageOrElement = null;
            parentFoundPageOrElement = null;
            //a element is not found we search further

            //look in all filtered pages if there is this page is there is return or search childs elements
            if (currentDataContent.FilteredPages != null)
            {
                foreach (DataContentPage page in currentDataContent.FilteredPages)
                {
                    // A negative id names a page by its positive id; for example -12 matches the
                    // page whose Id is 12. Zero never matches anything, since it is neither below
                    // nor above zero.
                    if (id < 0 && page.Id == -1 * id)
                    {
                        foundPageOrElement = new DataContentBasePageOrElement
                        {
                            Page = page
                        };
                    }

                    // Positive ids name elements. Once a match is found, the remaining pages are
                    // skipped and depth keeps the value from the page that matched.
                    if (id > 0 && foundPageOrElement == null)
                    {
                        //reset depth for new page search 
                        depth = 0;
                        //if for a slider, look only on the news pages
                        if (page.Type == (int)PageType.News)
                        {
                            // Slider pages are searched only through their News items, with no
                            // parent page, so a match found there reports a parent with both
                            // Element and Page null.
                            if (page.News != null)
                            {
                                foreach (DataContentPageElement news in page.News)
                                {
                                    GetDataContentPageChildren(id, null, null, news);
                                }
                            }
                        }
                        else if (page.Element != null)
                        {
                            GetDataContentPageChildren(id, null, page, page.Element);
                        }
                    }
                }

                //we search if it is a page element in filtred linkable pages
                if (foundPageOrElement == null)
                {
                    // FilteredLinkablePages is assumed non-null whenever FilteredPages is
                    // non-null; it is iterated without a check.
                    foreach (DataContentPage page in currentDataContent.FilteredLinkablePages)
                    {
                        if (id < 0 && page.Id == -1 * id)
                        {
                            foundPageOrElement = new DataContentBasePageOrElement
                            {
                                Page = page
                            };
                        }

                        if (id > 0 && foundPageOrElement == null)
                        {
                            //reset depth for new page search 
                            depth = 0;
                            GetDataContentPageChildren(id, null, page, page.Element);
                        }
                    }
                }
            }

            //reset dept to 0 if this page element is not in the tree
            if(foundPageOrElement == null)
            {
                depth = 0;
            }
        }

        /// <summary>
        /// Recursive search for the page or element in find mode for id
        /// </summary>
        private static void GetDataContentPageChildren(int id, DataContentPageElement parentElement, DataContentPage parentPage, DataContentPageElement element)
        {
            // Stops the recursion as soon as any branch has found the target, so later siblings
            // are skipped and the first match in depth-first order wins.
            if (foundPageOrElement != null || element == null)
            {
                return;
            }

            //id + is for DataContentPageElement
            //it is a data content page element we look for
            if (element.Id == id)
            {
                foundPageOrElement = new DataContentBasePageOrElement
                {
                    Element = element
                };

                // The parent page is set only for the top element of a page; deeper matches get
                // the enclosing element and a null page.
                parentFoundPageOrElement = new DataContentBasePageOrElement
                {
                    Element = parentElement,
                    Page = parentPage
                };
                return;
            }
            else if (element.Childs != null && element.Childs.Length > 0)
            {
                //add one depth to the brain
                depth += 1;
                foreach (var child in element.Childs)
                {
                    GetDataContentPageChildren(id, element, null, child);
                }

                if (foundPageOrElement == null)
                {
                    depth -= 1;
                }
            }
        }
        #endregion

        #region DataContentPageElement by tag
        /// <summary>
        /// get the DataContentPageElement from his tagName that is good in CurrentDataContent memory class
        /// onlyInLinkable for test the FilteredLinkablePages in CurrentDataContent memory class
        /// </summary>
        public static DataContentBasePageOrElement GetDataContentPageElementFromTagName(DataContent currentDataContent, string tagName, bool onlyInLinkable = false)
        {
            Search(currentDataContent, tagName, onlyInLinkable);

            return foundPageOrElement;
        }

        /// <summary>
        /// get the source in research DataContentPageElement giving his tagName
        /// and also the parent if exist
        /// onlyInLinkable for test the FilteredLinkablePages in CurrentDataContent memory class
        /// </summary>
        private static void Search(DataContent currentDataContent, string tagName, bool onlyInLinkable)
        {
            //looking for home  null or found
            foundPageOrElement = null;
            //a element is not found we search further

            //look in all filtered pages if there is data to search (visible pages)
            if (currentDataContent.FilteredPages != null)
            {
                // When onlyInLinkable is true, visible pages are skipped, but FilteredPages must
                // still be non-null or the linkable pages are never searched.
                if (!onlyInLinkable)
                {
                    foreach (DataContentPage page in currentDataContent.FilteredPages)
                    {
                        if (foundPageOrElement == null)
                        {
                            //reset depth for new page search 
                            depth = 0;
                            GetDataContentPageChildren(tagName, null, page, page.Element);
                        }
                    }
                }

                //we search if it is a page element in filtred linkable pages
                if (foundPageOrElement == null)
                {
                    foreach (DataContentPage page in currentDataContent.FilteredLinkablePages)
                    {

                        if (foundPageOrElement == null)
                        {
                            //reset depth for new page search 
                            depth = 0;
                            GetDataContentPageChildren(tagName, null, page, page.Element);
                        }
                    }
                }
            }

            //reset dept to 0 if this page element is not in the tree
            if (foundPageOrElement == null)
            {
                depth = 0;
            }
        }

        /// <summary>
        /// Recursive search for the page or element in find mode for tagName
        /// </summary>
        private static void GetDataContentPageChildren(string tagName, DataContentPageElement parentElement, DataContentPage parentPage, DataContentPageElement element)
        {
            if (foundPageOrElement != null || element == null)
            {
                return;
            }

            //look if the tagName is in this data content element
            if (element.Tags != null)
            {
                var stringFind = false;
                foreach (var tag in element.Tags)
                {
                    // Tags are compared with ordinal, case-sensitive equality.
                    if (tag == tagName)
                    {
                        stringFind = true;
                        break;
                    }
                }

                if (stringFind)
                {
                    foundPageOrElement = new DataContentBasePageOrElement
                    {
                        Element = element
                    };

                    parentFoundPageOrElement = new DataContentBasePageOrElement
                    {
                        Element = parentElement,
                        Page = parentPage
                    };
                    return;
                }
            }

            if (element.Childs != null && element.Childs.Length > 0)
            {
                //add one depth to the brain
                depth += 1;
                foreach (DataContentPageElement child in element.Childs)
                {
                    GetDataContentPageChildren(tagName, element, null, child);
                }
            }
        }
        #endregion

        #region DataContentPageElement by string search
        /// <summary>
        /// get the search DataContentPageElements from his searchContent that is good in CurrentDataContent memory class
        /// </summary>
        public static List<DataContentPageElement> GetDataContentPageElementsFromContent(DataContent currentDataContent, string searchContent)
        {
            // A new list is created for every call, so callers get their own list, but it is also
            // stored in the shared static field.
            foundPageElements = new List<DataContentPageElement>();

            Search(currentDataContent, searchContent);

            return foundPageElements;
        }

        /// <summary>
        /// get the the DataContentPageElements searching string like title and subtitle
        /// and also the parent if exist
        /// </summary>
        private static void Search(DataContent currentDataContent, string searchContent)
        {
            //look in all filtered pages if there is data to search (visible pages)
            if (currentDataContent.FilteredPages != null)
            {
                // Text search only covers visible pages, not linkable ones.
                foreach (DataContentPage page in currentDataContent.FilteredPages)
                {
                    GetDataContentPagesChildren(searchContent, null, page.Element);
                }
            }
        }

        /// <summary>
        /// Recursive search for the checking if the string search is in title or subtitle from a data content element
        /// </summary>
        private static void GetDataContentPagesChildren(string searchContent, DataContentPageElement parentElement, DataContentPageElement element)
        {
            if (element != null)
            {
                //is string contained in content?
                int isSearchContentFounded = IsSearchContentFounded(searchContent, element);
                // ==1 is containing in title or subtitle in element that can be display in a generic item or a title item from a list
                if (isSearchContentFounded == 1)
                {
                    // A match in an element that has a title adds that element itself.
                    AddToFoundPageOrElements(element);
                }
                // ==0 is containing in other properties into element, so we add the parent'title
                else if (isSearchContentFounded == 0 && parentElement != null && !String.IsNullOrEmpty(parentElement.Title))
                {
                    AddToFoundPageOrElements(parentElement);
                }

                //continue to look in childrens
                if (element.Childs != null && element.Childs.Length > 0)
                {
                    // Children are always searched, even below a match, so nested matches are also
                    // returned.
                    foreach (var child in element.Childs)
                    {
                        //child becomes parent, yeah it's recursive
                        GetDataContentPagesChildren(searchContent, element, child);
                    }
                }
            }
        }

        /// <summary>
        /// string containing check:
        /// -1 != search content
        /// 0 is containing but not in title or subtitle
        /// 1 is containing in title or subtitle in element that can be displayed in a generic item or a title item from a list: we used only this case now
        /// </summary>
        private static int IsSearchContentFounded(string searchContent, DataContentPageElement element)
        {
            int result = -1;

            if (element != null)
            {
                //allow to found properties array in element
                List<string> resultList = element.GetType().GetProperties().Select(f => f.Name).ToList();

                foreach (var properties in resultList)
                {
                    //get the property name
                    string property = element.GetType().GetProperty(properties).GetValue(element, null) as string;
                    //string containing test
                    if (property != null
                        && property.ToLower().RemoveDiacritics().Contains(searchContent))
                    {
                        // The result depends only on whether the element has a title, not on which
                        // property matched, so any match in a titled element returns 1.
                        if (!String.IsNullOrEmpty(element.Title))
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region DataContentPageElement by type
        /// <summary>
        /// get the DataContentPageElements from their elementType that is good in CurrentDataContent memory class
        /// </summary>
        public static List<DataContentPageElement> GetDataContentPageElementsFromElementType(DataContent currentDataContent, ElementType elementType)
        {
            foundPageElements = new List<DataContentPageElement>();

            if (currentDataContent.FilteredPages != null)
            {
                foreach (DataContentPage page in currentDataContent.FilteredPages)
                {
                    GetDataContentPagesChildrenFromElementType(elementType, null, page.Element);
                }
            }

            // Unlike the text search, the type search also covers linkable pages. Elements reached
            // from both lists are added once because of the duplicate check.
            if (currentDataContent.FilteredLinkablePages != null)
            {
                foreach (DataContentPage page in currentDataContent.FilteredLinkablePages)
                {
                    GetDataContentPagesChildrenFromElementType(elementType, null, page.Element);
                }
            }

            return foundPageElements;
        }

        /// <summary>
        /// Recursive search for the elements of the given element type
        /// </summary>
        private static void GetDataContentPagesChildrenFromElementType(ElementType elementType, DataContentPageElement parentElement, DataContentPageElement element)
        {
            if (element != null)
            {
                //check element type
                if (element.ElementType == elementType)
                {
                    AddToFoundPageOrElements(element);
                }

                //continue looking in childrens
                if (element.Childs != null && element.Childs.Length > 0)
                {
                    foreach (var child in element.Childs)
                    {
                        //child becoms parent, so it's recursive
                        GetDataContentPagesChildrenFromElementType(elementType, element, child);
                    }
                }
            }
        }
        #endregion

        private static void AddToFoundPageOrElements(DataContentPageElement element)
        {
            // Contains uses the element type's equality, so duplicates are removed by that
            // equality. The check is a linear scan, so adding n elements costs on the order of n
            // squared.
            if (!foundPageElements.Contains(element))
            {
                foundPageElements.Add(element);
            }
        }

        /// <summary>
        /// return true if elements have tags containing tags searched for
        /// </summary>
        /// <param name="pageElement"></param>
        /// <param name="searchTag"></param>
        /// <param name="exactMatch"></param>
        /// <returns></returns>
        public static bool HasPageElementThisTag(DataContentPageElement pageElement, string searchTag, bool exactMatch)
        {
            if (pageElement != null
                && pageElement.Tags != null
                && pageElement.Tags.Count() > 0)
            {
                if (exactMatch)
                {
                    // An exact match compares ordinal and case-sensitive; a non-exact match is a
                    // substring test of each tag against searchTag. An empty or null tag entry in
                    // the list is not handled here.
                    if (pageElement.Tags.Where(t => t == searchTag).Count() > 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if (pageElement.Tags.Where(t => t.Contains(searchTag)).Count() > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        
        /// <summary>
        /// Recursively search for the POI childs element to be display in AR mode
        /// </summary>
        /// <param name="pageType"></param>
        /// <param name="dataContentElement"></param>
        /// <param name="arList"></param>
        public static void AddChildsElementToARList(PageType pageType, DataContentPageElement dataContentElement,
            List<DataContentPageElement> arList)
        {
            if (dataContentElement != null)
            {
                int nbrChilds = 0;

                // For AR_web pages, a geolocation list adds its children, while any other element
                // adds only itself. For other page types, the children are always added, so Childs
                // must be non-null there.
                if (pageType == PageType.AR_web)
                {
                    if (dataContentElement.Type == (int)ElementType.GeolocationList)
                    {
                        //we will add the childs of the geolocation list
                        nbrChilds = dataContentElement.Childs.Length;
                    }
                    else
                    {
                        nbrChilds = 1;
                    }
                }
                else
                {
                    nbrChilds = dataContentElement.Childs.Length;
                }

                for (int x = 0; x < nbrChilds; x++)
                {
                    DataContentPageElement childElement;

                    if (pageType == PageType.AR_web)
                    {
                        if (dataContentElement.Type == (int)ElementType.GeolocationList)
                        {
                            //we will add the childs of the geolocation list
                            childElement = dataContentElement.Childs[x];
                        }
                        else
                        {
                            childElement = dataContentElement;
                        }
                    }
                    else
                    {
                        childElement = dataContentElement.Childs[x];
                    }



                    // An element is placed only if both coordinates are non-zero and its title is
                    // not the empty string. A null title passes this test.
                    if (childElement.Latitude != 0 && childElement.Longitude != 0 && childElement.Title != string.Empty)
                    {
                        // Audit elements with coordinates are left out entirely and are not
                        // followed as links.
                        if (childElement.Subtype != (int)ElementCommonType.CC_Audit)
                        {
                            // A new POI copy is added rather than the source element, so the type
                            // and subtype in the list do not match the source element's own.
                            arList.Add(new DataContentPageElement
                            {
                                Id = childElement.Id,
                                LinkedPageId = childElement.LinkedPageId,
                                Type = (int)ElementType.MapMarker,
                                Subtype = (int)ElementSubType.None,
                                Title = childElement.Title,
                                Subtitle = childElement.Subtitle,
                                Latitude = childElement.Latitude,
                                Longitude = childElement.Longitude,
                                Altitude = childElement.Altitude,
                                PinContentThumbnail = pageType == PageType.AR_web ? childElement.ThumbImage : childElement.PinContentThumbnail,
                                StreetViewReference = childElement.StreetViewReference,
                                StreetViewAltitude = childElement.StreetViewAltitude
                            });
                        }
                    }
                    else if (childElement.Type == (int)ElementType.InternalLink && childElement.LinkedPageId != 0)
                    {
                        // An AR POI without coordinates is followed through its linked id into the
                        // global current content. This lookup replaces the shared search results,
                        // and a cycle of links would recurse without end.
                        DataContentBasePageOrElement basePageOrElement =
                            GetDataContentPageElementFromId(LogicState.CurrentDataContent, childElement.LinkedPageId);

                        if (basePageOrElement != null && basePageOrElement.Element != null)
                        {
                            AddChildsElementToARList(pageType, basePageOrElement.Element, arList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Build a map route list for map content elements like: route or region route
        /// </summary>
        public static void BuildRouteMapList()
        {
            // Keys are added to a dictionary that already exists and are never removed, so ids
            // from earlier builds stay in it.
            if (LogicState.CurrentDataContent.RouteMapElements == null)
            {
                LogicState.CurrentDataContent.RouteMapElements = new Dictionary<int, GetMapRouteResponse>();
            }

            // Page elements are laid out as visible pages first, then linkable pages at offset
            // FilteredPages.Count(). For example, 3 visible and 2 linkable pages fill slots 0–2
            // and then 3–4. Both lists must be non-null.
            var list = new DataContentPageElement[LogicState.CurrentDataContent.FilteredPages.Count() + LogicState.CurrentDataContent.FilteredLinkablePages.Count()];

            for (int indexOfFilteredPages = 0; indexOfFilteredPages < LogicState.CurrentDataContent.FilteredPages.Count(); indexOfFilteredPages++)
            {
                list[indexOfFilteredPages] = LogicState.CurrentDataContent.FilteredPages[indexOfFilteredPages].Element;
            }

            for (int x = LogicState.CurrentDataContent.FilteredPages.Count(); x < list.Length; x++)
            {
                list[x] = LogicState.CurrentDataContent.FilteredLinkablePages[x - LogicState.CurrentDataContent.FilteredPages.Count()].Element;
            }

            FindRouteMapElements(list);
        }

        /// <summary>
        /// Recursively search map content elements like: route or region route, and add it to the route map list
        /// </summary>
        private static void FindRouteMapElements(DataContentPageElement[] childs)
        {
            // An empty or null array of children ends the recursion.
            if (childs == null || !childs.Any())
            {
                return;
            }

            foreach (var child in childs)
            {
                if (child != null)
                {
                    if (child.Type == (int)ElementType.Map
                        && (child.MapOverlayType == MapContentType.Route || child.MapOverlayType == MapContentType.Region))
                    {
                        if (!LogicState.CurrentDataContent.RouteMapElements.ContainsKey(child.Id))
                        {
                            // Each route or region id is registered with a null value; the map
                            // response is expected to be filled in later under that key.
                            LogicState.CurrentDataContent.RouteMapElements.Add(child.Id, null);
                        }
                    }

                    FindRouteMapElements(child.Childs);
                }
            }
        }

        /// <summary>
        ///  Add data content elements GeolocalizationList with longitude and latitude to the poi list
        /// </summary>
        public static void AddGPSLocalizedElementToPOIList(DataContent dataContent, List<DataContentPageElement> poiList)
        {
            // This uses the type search, so it replaces the shared result list and covers both
            // visible and linkable pages. Each geolocation list must have a non-null Childs array.
            foreach (var tag in DataContentSearchHelper.GetDataContentPageElementsFromElementType(dataContent, ElementType.GeolocationList))
            {
                foreach (var element in tag.Childs)
                {
                    // Unlike the AR list, there is no title check here, and elements are added by
                    // reference; the same element can be added more than once if poiList already
                    // holds it.
                    if (element.Latitude != 0 && element.Longitude != 0)
                    {
                        poiList.Add(element);
                    }
                }
            }
        }
        #endregion
    }
}
