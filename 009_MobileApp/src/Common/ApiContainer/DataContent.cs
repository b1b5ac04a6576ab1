/*
 * Holds the app's configuration and content as Newtonsoft.Json reads them from short JSON keys,
 * and derives the views the app uses: pages filtered for time-clock mode, pages sorted by
 * position, and the images and sounds to fetch. FilteredPages and FilteredLinkablePages run
 * FilteredPagesCommon on every read, so they follow ObvaDexManager.IsTimeClockMode at the moment
 * of the call. BuildResourcesLists walks the filtered pages, the filtered linkable pages and the
 * menu design style. It recurses through element children in IncludeMediaResourcesFromElement to
 * size thumbnails and stores both lists in private fields. AllPictures and AllSounds build those
 * fields on first read and then return the cached lists until BuildResourcesLists runs again.
 */
using MobileApp.Common.Enums;
using MobileApp.DataObjects.Helper;
using MobileApp.Logic;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui.Helper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileApp.Common.ApiContainer
{
    public class DataContent : CallBase
    {
        #region Properties
        /// <summary>
        /// Each JsonProperty name is the key used in the payload, so changing a key stops existing
        /// payloads from filling that property, while the C# name can change freely.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("hash")]
        public string Hash { get; set; }

        [JsonProperty("n")]
        public string Name { get; set; }

        [JsonProperty("ds")]
        public DesignStyle DesignStyle { get; set; }

        [JsonProperty("itid")]
        public int MilaTixApplicationId { get; set; }
        [JsonProperty("cal")]
        public string CustomApiLink { get; set; }
        [JsonProperty("gac")]
        public string GoogleAnalyticsCode { get; set; }
        [JsonProperty("anc")]
        public string AndroidNotificationsCode { get; set; }
        [JsonProperty("xic")]
        public string XamarinInsightsCode { get; set; }
        [JsonProperty("pckn")]
        public string PackageName { get; set; }
        [JsonProperty("appleid")]
        public string AppleIdentifier { get; set; }
        [JsonProperty("pna")]
        public bool PushNotificationsActivated { get; set; }
        [JsonProperty("nbee")]
        public bool NotificationByEmailEnabled { get; set; }
        [JsonProperty("nbse")]
        public bool NotificationBySmsEnabled { get; set; }
        [JsonProperty("ao")]
        public bool AlwaysOnline { get; set; }
        [JsonProperty("omm")]
        public bool OfflineMixMode { get; set; }
        [JsonProperty("raf")]
        public int RatingAlertFrequency { get; set; }
        [JsonProperty("csflv")]
        public bool CheckStoreForLatestVersion { get; set; }
        [JsonProperty("sl")]
        public string ShareLink { get; set; }
        [JsonProperty("st")]
        public string ShareText { get; set; }
        [JsonProperty("nt")]
        public int NavigationType { get; set; }
        [JsonProperty("cn")]
        public string CssName { get; set; }
        [JsonProperty("bf")]
        public BeaconFeature BeaconFeature { get; set; }
        [JsonProperty("bp")]
        public BeaconProximity BeaconProximity { get; set; }
        [JsonProperty("bpd")]
        public int BeaconProximityDistance { get; set; }
        [JsonProperty("bpdi")]
        public int BeaconProximityDistanceIos { get; set; }
        [JsonProperty("cborl")]
        public bool CleanBeaconOnRegionLeft { get; set; }
        [JsonProperty("nrt")]
        public int NewRegionTimeout { get; set; }
        [JsonProperty("nbt")]
        public int NewBeaconTimeout { get; set; }

        [JsonProperty("bten")]
        public string BeaconRegionEntryNotification { get; set; }
        [JsonProperty("brln")]
        public string BeaconRegionLeftNotification { get; set; }
        [JsonProperty("brem")]
        public string BeaconRegionEntryMessage { get; set; }
        [JsonProperty("brlm")]
        public string BeaconRegionLeftMessage { get; set; }

        [JsonProperty("fe")]
        public bool FavoriteEnabled { get; set; }
        [JsonProperty("ps")]
        public DataContentPage[] Pages { get; set; }
        [JsonProperty("lps")]
        public DataContentPage[] LinkablePages { get; set; }
        /// <summary>
        /// Orders the filtered linkable pages by Position, and OrderBy is stable, so equal
        /// positions keep their filtered order; a null LinkablePages passes through the filter as
        /// null and OrderBy then throws ArgumentNullException.
        /// </summary>
        public IList<DataContentPage> LinkablePagesSorted()
        {
            return FilteredLinkablePages.OrderBy(p => p.Position).ToList();
        }

        [JsonProperty("ms")]
        public DataContentMessage Message { get; set; }
        [JsonProperty("ls")]
        public string[] Languages { get; set; }
        [JsonProperty("ncs")]
        public DataContentNotificationCategory[] NotificationCategories { get; set; }
        [JsonProperty("ek")]
        public string EncryptionKey { get; set; }
        [JsonProperty("roles")]             
        public List<string> Roles { get; set; }

        /// <summary>
        /// The error reporting's settings (Sentry, read by MauiProgram): the comma-separated monitor groups
        /// reported ("$group$"), "1" to drop unhandled errors, and "/"-separated message fragments not
        /// reported on Android and on iOS.
        /// </summary>
        public string IncludeSentriesMonitor { get; set; }
        /// <summary>
        /// With no JsonProperty attribute, Newtonsoft.Json reads and writes these three and
        /// IncludeSentriesMonitor under their C# property names.
        /// </summary>
        public string IgnoredSentriesUnhandled { get; set; }
        public string IgnoredSentriesAndroid { get; set; }
        public string IgnoredSentriesIos { get; set; }
        /// <summary>
        /// Returns the received style, or DesignStyle.Default when the payload had none;
        /// DataContentPage.DesignStylePageSafe reads PageDefault from this result.
        /// </summary>
        public DesignStyle DesignStyleSafe()
        {
            if (DesignStyle != null)
            {
                return DesignStyle;
            }
            else
            {
                return DesignStyle.Default;
            }

        }

        /// <summary>
        /// Recomputed on each read, so every access rescans Pages for the time-clock element.
        /// </summary>
        public DataContentPage[] FilteredPages
        {
            get
            {
                return FilteredPagesCommon(Pages);
            }
        }
        /// <summary>
        /// Filtered with the id list found in Pages, not in LinkablePages, because
        /// FilteredPagesCommon always searches Pages for the time-clock element.
        /// </summary>
        public DataContentPage[] FilteredLinkablePages
        {
            get
            {
                return FilteredPagesCommon(LinkablePages);
            }
        }
        /// <summary>
        /// In time-clock mode, narrows the given pages to the ids listed in the
        /// "obvadexinfo.visiblemenupages=" tag of the time-clock element; in every other case the
        /// input array comes back unchanged, including null.
        /// </summary>
        public DataContentPage[] FilteredPagesCommon(DataContentPage[] pages)
        {
            if (ObvaDexManager.IsTimeClockMode)
            {
                // The guard checks this instance's Pages, which the search below walks for the
                // time-clock element.
                if (Pages != null && pages != null)
                {
                    // The loop has no break, so when several pages carry the "obvadex.timeclock"
                    // tag, the last one in Pages wins.
                    DataContentPageElement timeClockElement = null;

                    // find timeclock element and its configuration
                    foreach (DataContentPage page in Pages)
                    {
                        if (page.Element != null)
                        {
                            if (page.Element.Tags != null)
                            {
                                if (page.Element.Tags.Any(t => t == "obvadex.timeclock"))
                                {
                                    timeClockElement = page.Element;
                                }
                            }
                        }
                    }

                    // if contains element and configuration --> filter page id
                    if (timeClockElement != null)
                    {
                        if (timeClockElement.Tags != null)
                        {
                            // Null and empty tags are skipped, and only the first tag with the
                            // prefix is used.
                            var displayMenuPageConfig = timeClockElement.Tags.Where(t => !string.IsNullOrEmpty(t) && t.StartsWith("obvadexinfo.visiblemenupages=")).FirstOrDefault();
                            if (!string.IsNullOrEmpty(displayMenuPageConfig))
                            {
                                var ids = displayMenuPageConfig.Substring("obvadexinfo.visiblemenupages=".Length);
                                // For the tag "obvadexinfo.visiblemenupages=3,7" this yields {3,
                                // 7}; Convert.ToInt32 throws on an entry that is not a number,
                                // including an empty one left by a trailing comma.
                                IList<int> displayedPages = ids.Split(',').Select(p => Convert.ToInt32(p)).ToList();
                                // Keeps the input order and drops pages whose Id is not listed;
                                // listed ids with no matching page are simply ignored.
                                return pages.Where(p => displayedPages.Contains(p.Id)).ToArray();
                            }
                        }
                    }
                }
            }
            return pages;
        }

        /// <summary>
        /// Same ordering as LinkablePagesSorted, applied to the filtered Pages; a null Pages makes
        /// OrderBy throw.
        /// </summary>
        public IList<DataContentPage> PagesSorted()
        {
            return FilteredPages.OrderBy(p => p.Position).ToList();
        }
        /// <summary>
        /// Collects images and sounds from filtered pages, filtered linkable pages, menu style
        /// icons and, in the demo app, one fixed icon; entries are not deduplicated, so a file used
        /// twice is requested twice.
        /// </summary>
        public void BuildResourcesLists()
        {
            List<ImageDownloadRequest> allPictures = new List<ImageDownloadRequest>();
            List<string> allSounds = new List<string>();
            // FilteredPages is evaluated again by the foreach below, so the filter runs twice per
            // build.
            if (FilteredPages != null)
            {
                foreach (DataContentPage dataContentPage in FilteredPages)
                {
                    // menu icons
                    allPictures.Add(new ImageDownloadRequest { FileName = dataContentPage.TabIcon, Height = -1, Width = -1 });

                    if (dataContentPage.Element != null)
                    {
                        if (dataContentPage.Element.Tags != null)
                        {
                            if (dataContentPage.Element.Tags.Any(t => t.StartsWith("menu.bgd.", StringComparison.OrdinalIgnoreCase)))
                            {
                                // Takes the first tag starting with "menu.bgd." in any letter case
                                // and keeps the rest as the file name, so "MENU.BGD.back.png"
                                // requests "back.png".
                                allPictures.Add(new ImageDownloadRequest { FileName = dataContentPage.Element.Tags.First(t => t.StartsWith("menu.bgd.", StringComparison.OrdinalIgnoreCase)).Substring("menu.bgd.".Length), Height = -1, Width = -1 });
                            }
                        }
                    }

                    // news
                    if (dataContentPage.News != null)
                    {
                        foreach (DataContentPageElement dataContentPageElement in dataContentPage.News)
                        {
                            // Passing a null parent makes each news element size its thumbnail
                            // from its own design page.
                            IncludeMediaResourcesFromElement(null, allPictures, allSounds, dataContentPageElement);
                        }
                    }

                    // elements
                    if (dataContentPage.Element != null)
                    {
                        IncludeMediaResourcesFromElement(null, allPictures, allSounds, dataContentPage.Element);
                    }
                }
            }

            if (FilteredLinkablePages != null)
            {
                // Linkable pages contribute only their element tree; their tab icons and news are
                // not collected.
                foreach (DataContentPage dataContentPage in FilteredLinkablePages)
                {
                    // elements
                    if (dataContentPage.Element != null)
                    {
                        IncludeMediaResourcesFromElement(null, allPictures, allSounds, dataContentPage.Element);
                    }
                }
            }

            // add menu banner and icons 
            if (DesignStyle != null)
            {
                // Each style path below is added only when it is non-empty.
                var bannerPath = DesignStyle.MenuBanner.BannerPath;
                if (!string.IsNullOrEmpty(bannerPath))
                {
                    allPictures.Add(new ImageDownloadRequest { FileName = bannerPath, Height = -1, Width = -1 });
                }

                var paramsIconPath = DesignStyle.MenuCommon.ParametersIconPath;
                if (!string.IsNullOrEmpty(paramsIconPath))
                {
                    allPictures.Add(new ImageDownloadRequest { FileName = paramsIconPath, Height = -1, Width = -1 });
                }

                var accountIconPath = DesignStyle.MenuCommon.AccountIconPath;
                if (!string.IsNullOrEmpty(accountIconPath))
                {
                    allPictures.Add(new ImageDownloadRequest { FileName = accountIconPath, Height = -1, Width = -1 });
                }

                var favoritesIconPath = DesignStyle.MenuCommon.FavoritesIconPath;
                if (!string.IsNullOrEmpty(favoritesIconPath))
                {
                    allPictures.Add(new ImageDownloadRequest { FileName = favoritesIconPath, Height = -1, Width = -1 });
                }

                var notificationIconPath = DesignStyle.MenuCommon.NotificationIconPath;
                if (!string.IsNullOrEmpty(notificationIconPath))
                {
                    allPictures.Add(new ImageDownloadRequest { FileName = notificationIconPath, Height = -1, Width = -1 });
                }

            }


            if (LogicHelper.IsDemoApplication)
            {
                // A fixed path added whenever LogicHelper.IsDemoApplication is true.
                allPictures.Add(new ImageDownloadRequest { FileName = "data/tabIcons/spanner1.png", Height = -1, Width = -1 }); // demo settings icons
            }

            // Both caches are replaced together at the end, so an exception during the walk leaves
            // the previous lists in place.
            pictures = allPictures;
            sounds = allSounds;
        }
        /// <summary>
        /// Builds both lists on first read; later changes to Pages or to time-clock mode are not
        /// picked up until BuildResourcesLists is called again.
        /// </summary>
        [JsonIgnore]
        public IList<ImageDownloadRequest> AllPictures
        {
            get
            {
                if (pictures == null)
                {
                    BuildResourcesLists();
                }
                return pictures;
            }
        }
        [JsonIgnore]
        public IList<string> AllVideos
        {
            get
            {
                // A new empty list on every read; no videos are ever collected.
                return new List<string>();
            }
        }
        [JsonIgnore]
        public IList<string> AllSounds
        {
            get
            {
                // A null field means no build has happened yet; building here also fills pictures.
                if (sounds == null)
                {
                    BuildResourcesLists();
                }
                return sounds;
            }
        }

        [JsonProperty("rme")]
        public Dictionary<int, GetMapRouteResponse> RouteMapElements { get; set; }

        #endregion

        #region Private methods

        /// <summary>
        /// Cache shared by AllPictures and AllSounds, written only by BuildResourcesLists.
        /// </summary>
        private IList<ImageDownloadRequest> pictures;
        private IList<string> sounds;

        /// <summary>
        /// Adds an element's thumbnail, image and audio, then recurses into its children with the
        /// element as their parent, so a child thumbnail is sized by its parent's settings; a null
        /// element adds nothing.
        /// </summary>
        private static void IncludeMediaResourcesFromElement(DataContentPageElement parent, IList<ImageDownloadRequest> allPictures, IList<string> allSounds, DataContentPageElement element)
        {
            if (element != null)
            {
                DesignStylePage parentDesignStylePage = null;

                DesignStylePage designStylePage = element.DesignStylePageSafe();
                if (parent != null)
                {
                    parentDesignStylePage = parent.DesignStylePageSafe();
                }
                else
                {
                    // At top level the element's own design page stands in for the parent's, so
                    // its row height and width ratio apply.
                    parentDesignStylePage = designStylePage;
                }

                if (!string.IsNullOrEmpty(element.ThumbImage))
                {
                    // Height is -1 only under a parent with WideThumbnails; otherwise it is the
                    // row height of the parent's design page.
                    int h = -1;
                    if (parent != null)
                    {
                        if (parent.WideThumbnails)
                        {
                            h = -1;
                        }
                        else
                        {
                            h = parentDesignStylePage.List.RowHeightPlatform;
                        }
                    }
                    else
                    {
                        h = parentDesignStylePage.List.RowHeightPlatform;
                    }

                    // Width is the device width under a wide-thumbnail parent, -1 when the parent
                    // fits thumbnails, and otherwise the row height times the width ratio.
                    int w = -1;
                    if (parent != null)
                    {
                        if (parent.WideThumbnails)
                        {
                            w = (int)UiHelper.DeviceWidth;
                        }
                        else
                        {
                            if (parent.ThumbnailsFit)
                            {
                                w = -1;
                            }
                            else
                            {
                                // With a row height of 60 and a ratio of 1.5, the thumbnail is
                                // requested 90 wide; Convert.ToInt32 rounds a midpoint result to
                                // the nearest even number.
                                w = Convert.ToInt32(parentDesignStylePage.List.RowHeightPlatform * parentDesignStylePage.List.ItemThumbnailWidthRatio);
                            }
                        }
                    }
                    else
                    {
                        w = Convert.ToInt32(parentDesignStylePage.List.RowHeightPlatform * parentDesignStylePage.List.ItemThumbnailWidthRatio);
                    }

                    allPictures.Add(new ImageDownloadRequest { FileName = element.ThumbImage, Height = h, Width = w });
                }

                if (!string.IsNullOrEmpty(element.Image))
                {
                    allPictures.Add(new ImageDownloadRequest { FileName = element.Image, Height = -1, Width = -1 });
                }

                if (!string.IsNullOrEmpty(element.Audio))
                {
                    // An "offline.ignore" tag keeps the audio out of the sound list; images are
                    // collected regardless of that tag.
                    if (element.Tags == null || !element.Tags.Any(t => t == "offline.ignore"))
                    {
                        allSounds.Add(element.Audio);
                    }
                }

                if (element.Childs != null)
                {
                    foreach (DataContentPageElement dataContentPageElement in element.Childs)
                    {
                        IncludeMediaResourcesFromElement(element, allPictures, allSounds, dataContentPageElement);
                    }
                }
            }
        }

        #endregion
    }
}
