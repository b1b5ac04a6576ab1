/*
 * Hosts page elements that show web content, either as a self-sizing inline web view or as a
 * full-page browser with a loading overlay and back/next buttons. Navigation requests are filtered
 * by host. Upper-case markers in a URL trigger in-app actions: opening another page element,
 * adding a favorite, picking a contact, or injecting user and device values. Some schemes and
 * hosts are opened by the system, and everything else loads inside the view. BuildJSWebElement
 * returns a Grid whose child order (web view, overlay, optional back and next buttons) is relied
 * on by ManageBackButtonPressed and ReloadWebUrl. Static helpers reduce URLs to a bare host so
 * hosts can be compared with each other and with domain lists in element tags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Containers;
using MobileApp.Logic.Helpers;
using MobileApp.Logic.Services;
using MobileApp.PlatformControls;
using MobileApp.Ui.Customs;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Pages;
using MobileApp.PlatformsHooks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Application = Microsoft.Maui.Controls.Application;
using Color = Microsoft.Maui.Graphics.Color;
using Http = System.Net.Http.HttpClient;
using HttpRequestException = System.Net.Http.HttpRequestException;
using Page = Microsoft.Maui.Controls.Page;

namespace MobileApp.Ui.Elements
{
    public class WebElement : PlatformWebView
    {
        /// <summary>
        /// Container that supplies the scroll setting and is told when this view has loaded; null
        /// is allowed and skips both.
        /// </summary>
        private IViewElementParent parent;
        /// <summary>
        /// Page element whose content, URL, tags and id drive loading, link handling and favorites;
        /// never null after construction.
        /// </summary>
        private DataContentPageElement element;
        /// <summary>
        /// Navigation stack used to push pages opened from marker links and when adding favorites.
        /// </summary>
        private INavigation navigation;

        /// <summary>
        /// Sets up an inline web view for an Html, News or Url element type; any other type leaves
        /// Source unset. When a page is given, its landscape support follows the element, and
        /// addedCss is passed on to PrepareWebContent.
        /// </summary>
        public WebElement(INavigation navigation, IViewElementParent parent, ElementType elementType, DataContentPageElement element, ContentPageExtended page = null, string addedCss = null)
        {
            // Rejects a null element before any field is set, since styling and loading below read
            // it.
            if (element is null) throw new ArgumentNullException(nameof(element));

            this.navigation = navigation;
            this.parent = parent;
            this.element = element;
            this.Page = page;
            if (Page != null)
            {
                Page.SupportLandscape = element.SupportLandscape;
            }

            if (parent != null)
            {
                // Scrolling inside the view is enabled only if the parent reports it.
                this.ScrollEnabled = parent.ScrollEnabled();
            }

            VerticalOptions = LayoutOptions.Start;
            HorizontalOptions = LayoutOptions.Fill;
            BackgroundColor = DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Background.BackgroundColor);
            // Only Url elements count as external sites; Html and News content is built locally.
            ExternalSite = (elementType == ElementType.Url);

            // Once loading finishes, the view requests exactly its content height so it fits
            // without inner scrolling, and the parent is told which element finished. A content
            // height of zero or less leaves the size unchanged and sends no notice.
            LoadFinished = (sender, e) =>
            {
                if (ContentHeight > 0)
                {                 
                    HeightRequest = ContentHeight;
                    parent?.ChildLoaded(this.element.Id);
                }
            };

            // Routes navigation checks to CheckRequest, which returns true when a request was
            // handled outside the view.
            CheckRequestFeedback = CheckRequest;

            // The source is assigned 50 ms after construction on the main thread, so the
            // constructor returns before any loading starts and all handlers above are already
            // attached.
            Task.Delay(50).ContinueWith(task => UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                if (elementType == ElementType.Html || elementType == ElementType.News)
                {
                    // Html elements use Content and News elements use HtmlContent; both get the
                    // page style's CSS and the element's picture and header-script options.
                    var content = await WebElement.PrepareWebContent(elementType == ElementType.Html ? element.Content : element.HtmlContent, element.DesignStylePageSafe().Web.Css, addedCss, element.NoResizeOfPictures, element.ScriptInHeader);
                    // Relative links and resources in the built HTML resolve against this fixed
                    // base URL.
                    this.Source = new HtmlWebViewSource
                    {
                        Html = content,
                        BaseUrl = "https://www.app-home.example"
                    };
                }
                else if (elementType == ElementType.Url)
                {
                    // Url elements load the formatted URL directly.
                    this.Source = new UrlWebViewSource
                    {
                        Url = ConvertUrlForCustomCMS(this.element.UrlFormatted)
                    };
                }
            }));
        }

        /// <summary>
        /// Returns true when the URL was handled here and must not load in the view. Marker URLs
        /// are acted on and always claimed. Other URLs whose host differs from the element's URL go
        /// to DefaultCheckRequest, and same-host URLs return false.
        /// </summary>
        private bool CheckRequest(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                // Markers are matched on the upper-cased URL, so a lower-case marker such as
                // 'open_telmerix_page_element_id' in a link is still found.
                if (url.ToUpper().Contains("OPEN_TELMERIX_PAGE_ELEMENT_ID") || 
                    url.ToUpper().Contains("TELMERIX_ADD_FAVORITE") || 
                    url.ToUpper().Contains("PASS_USER_PARAMETERS_TO_URL") || 
                    url.ToUpper().Contains("APP_INJECT_")) 
                {
                    // The actions run later on the main thread; the method returns true right away
                    // without waiting for them.
                    UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                    {
                        // OpenTelmerixPage parses this upper-cased copy, so its id marker and
                        // RESET_NAVIGATION flag are found whatever their original case.
                        string sourceUrl = url.ToUpper();

                        if (sourceUrl.Contains("OPEN_TELMERIX_PAGE_ELEMENT_ID"))
                        {
                            await OpenTelmerixPage(this.navigation, sourceUrl);
                        }
                        // A URL may carry several markers; each check is independent, so several
                        // actions can run in turn.
                        if (sourceUrl.Contains("TELMERIX_ADD_FAVORITE"))
                        {
                            int elementId = this.element.Id;
                            // Inside a container, the favorite is recorded for the container
                            // element rather than this child.
                            if (this.parent != null && this.parent.ParentElementType() == (int)ElementType.Container)
                            {
                                elementId = this.parent.ParentElementId();
                            }

                            await TelmerixHelper.AddToFavorite(this.navigation, elementId, null, url);
                        }
                        if (sourceUrl.Contains("PASS_USER_PARAMETERS_TO_URL") || sourceUrl.Contains("APP_INJECT_"))
                        {
                            // The original URL is used with only the markers upper-cased. The rest
                            // of the URL keeps its case, while the case-sensitive searches in
                            // InjectVariables still match.
                            TelmerixHelper.OpenUriInMainThread(new Uri(BuildSpecialParametersUrl(UpperCaseMarkers(url))));
                        }
                    });

                    return true;
                }
            }

            string elementUrlCheck = SafeUrlCompare(this.element.Url);
            string urlCheck = SafeUrlCompare(url);

            // Workaround for web apps extern navigation and redirections
            if (elementUrlCheck != urlCheck)
            {
                // A host change is handed to the default rule, which opens the URL with the system
                // unless it is always internal.
                return DefaultCheckRequest(url, this.CheckRequestFeedback);
            }

            // Same host, so the view loads it.
            return false;
        }

        /// <summary>
        /// Returns true after opening the URL with the system, and false when the URL is null or
        /// always internal.
        /// </summary>
        public static bool DefaultCheckRequest(string url, CheckRequest checkRequestFeedback)
        {
            var urlCheck = SafeUrlCompare(url);
            // A null URL gives a null host and is left to the view; 'about:blank' and file URLs
            // stay internal.
            if (urlCheck != null && !OpenUrlAlwaysIntern(urlCheck))
            {
                TelmerixHelper.OpenUriInMainThread(new Uri(url));  
                 return true;
            }

            return false;
        }

        public static bool CheckRequestAlwaysExtern(DataContentPageElement element, string url, bool defaultIsIntern)
        {
            var elementUrlCheck = SafeUrlCompare(element.Url); 
            var urlCheck = SafeUrlCompare(url); 
            
            // Checked before the host comparison, so file URLs and about:blank are never taken out
            // of the view.
            if (OpenUrlAlwaysIntern(urlCheck))
            {
                return false;
            }

            // Workaround for web apps extern navigation and redirections
            if (elementUrlCheck != urlCheck)
            {
                // Only the first tag with this prefix is read. Its value is a semicolon list, e.g.
                // 'weballowinterndomains=a.example;b.example' gives two hosts, with empty entries
                // dropped.
                var defaultInternDomains = element.Tags?.FirstOrDefault(t => t.StartsWith("weballowinterndomains="));
                var allInternDomains = new List<string>();
                if (defaultInternDomains != null)
                {
                    allInternDomains.AddRange(defaultInternDomains.Substring("weballowinterndomains=".Length).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }

                var defaultExternDomains = element.Tags?.FirstOrDefault(t => t.StartsWith("webalwaysexterndomains="));
                var allExternDomains = new List<string>();
                if (defaultExternDomains != null)
                {
                    allExternDomains.AddRange(defaultExternDomains.Substring("webalwaysexterndomains=".Length).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }

                // Share and open-externally requests are recognized by the request's host; the
                // target is read from the query after a fixed prefix.
                if (urlCheck.StartsWith("sharefb.app-cdn.example"))
                {
                    UiHelper.BeginInvokeOnMainThreadSafe(() =>
                    {
                        // The extracted payload goes to the device hook's share method on the main
                        // thread, and the request is claimed at once.
                        DependencyService.Get<IDeviceHook>()!.ShareToFacebook(url.Substring("https://sharefb.app-cdn.example?url=".Length + 1));
                    });

                    return true;
                }
                if (urlCheck.StartsWith("share.app-cdn.example")) 
                {
                    // Opens the platform share sheet with the extracted text; the request is
                    // claimed before the sheet appears.
                    UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                    {
                        await Share.RequestAsync(new ShareTextRequest
                        {
                            Uri = url.Substring("https://share.app-cdn.example?url=".Length + 1),
                            Title = "Partage"
                        });
                    });

                    return true;
                }
                if (urlCheck.StartsWith("openexternally.app-cdn.example"))
                {
                    // The target URL after the prefix is opened by the system instead of the view.
                    url = url.Substring("https://openexternally.app-cdn.example?url=".Length + 1);

                    TelmerixHelper.OpenUriInMainThread(new Uri(url));
                    return true;
                }
                // The external list is checked first, so a host listed in both lists leaves the
                // view.
                if (allExternDomains.Contains(urlCheck))
                {
                    TelmerixHelper.OpenUriInMainThread(new Uri(url));
                    return true;
                }
                if (allInternDomains.Contains(urlCheck))
                {
                    return false;
                }

                // Hosts in neither list fall back to defaultIsIntern: false sends them out, and
                // true lets the view load them.
                if (!defaultIsIntern)
                {
                    TelmerixHelper.OpenUriInMainThread(new Uri(url));
                    return true;
                }
            }

            // Reached for same-host URLs, and for unlisted hosts when defaultIsIntern is true.
            return false;
        }

        /// <summary>
        /// Builds a complete HTML document for inline display. The head gets a fixed viewport, the
        /// page CSS plus addedCss, the content's stylesheet, jQuery, an optional picture-resizing
        /// script and a header script; the body comes last. Pictures whose file exists under
        /// medias/pictures are inlined as base64 data URIs, so the page needs no file access for
        /// them.
        /// </summary>
        internal static async Task<string> PrepareWebContent(string htmlContent, string css, string addedCss = null, bool noResizeOfPictures = false, string scriptInHeader = null)
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append("<!DOCTYPE HTML><html><head>");
            // Fixed device width and disabled zoom make the document follow the screen width.
            sb.Append("<meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0, user-scalable=0, minimum-scale=1.0, maximum-scale=1.0\">");
            
            var actualCss = css;
            if (!string.IsNullOrEmpty(actualCss) && LogicHelper.IsCurrentPlatformiOS)
            {
                actualCss = actualCss.Replace("url('file:///android_asset/", "url('");
            }
            // The css value is raw markup appended into the head; the step below looks for its
            // closing style tag.
            sb.Append(actualCss);

            if (!string.IsNullOrEmpty(addedCss))
            {
                if (!string.IsNullOrEmpty(css))
                {
                    // Extra CSS is inserted before every closing style tag written so far, and at
                    // this point those come only from css. If css contains no closing style tag,
                    // addedCss is not added at all.
                    sb.Replace("</style>", $"\n{addedCss}</style>");
                }
                else
                {
                    // Without base CSS, the extra CSS gets its own style block.
                    sb.Append($"<style>{addedCss}</style>");
                }
            }
            

            // The content's named stylesheet is linked after the inline CSS, so its rules take
            // precedence for selectors of equal specificity.
            if (!string.IsNullOrEmpty(LogicState.CurrentDataContent.CssName))
            {
                var cssName = $"https://app-cdn.example/{LogicState.CurrentDataContent.CssName}";
                sb.Append($"<link rel=\"stylesheet\" type=\"text/css\" href=\"{cssName}\">");
            }

            // jQuery is included because the resize script below uses $(document).ready. One
            // platform loads it from a hosted URL and the other from a bundled Android asset.
            sb.Append(UiHelper.DeviceOnPlatform("<script src=\"https://ajax.googleapis.com/ajax/libs/jquery/3.4.1/jquery.min.js\"></script>", "<script src=\"file:///android_asset/jquery.min.js\"></script>"));

            if (!noResizeOfPictures)
            {
                // Once the document is ready, every img loses its width and height attributes and
                // gets an inline style of width:100%, replacing any existing style attribute.
                sb.Append("<script>$(document).ready(function(){ $('img').removeAttr('width').removeAttr('height').attr('style', 'width:100%'); });</script>");
            }

            if (!string.IsNullOrEmpty(scriptInHeader))
            {
                // Appended as raw markup inside the head, not wrapped in a script tag.
                sb.Append($"{scriptInHeader}");
            }

            sb.Append("</head><body>");

            // Null content becomes an empty body; otherwise CRLF pairs are removed, which joins
            // lines without a space.
            if (string.IsNullOrEmpty(htmlContent))
            {
                htmlContent = string.Empty;
            }
            else
            {
                htmlContent = htmlContent.Replace("\r\n", string.Empty);
            }
            
            // Each pass takes the first '<img src="' tag, reads the source up to the next double
            // quote, and renames the tag to '<imgdone src="' so the next search moves on. The loop
            // ends when no such tag remains, and the temporary name is reverted afterwards. Only
            // this exact spelling (lower case, src first, double quotes) is matched.
            var hasImgToSkipp = htmlContent.Contains("<img src=\"");
            var fileSystemHook = DependencyService.Get<IFileSystemHook>();
            while (hasImgToSkipp)
            {
                int imageSourceStart = htmlContent.IndexOf("<img src=\"");
                // A tag without a closing quote stops the loop, leaving that tag and any later
                // ones unchanged.
                if (imageSourceStart < 0) break;
                var imageSourceContent = htmlContent.Substring(imageSourceStart + "<img src=\"".Length);
                int imageSourceEnd = imageSourceContent.IndexOf('"');
                if (imageSourceEnd < 0) break;
                var imageSource = imageSourceContent.Substring(0, imageSourceEnd);
                var fileName = Path.GetFileName(imageSource);
                if (fileSystemHook.Exists(Path.Combine("medias", "pictures"), fileName))
                {
                    var dataContentPicture = Convert.ToBase64String(await fileSystemHook.ReadBinaryAsync(Path.Combine("medias", "pictures"), fileName));
                    // File names ending in PNG, in any case, get image/png, and every other file
                    // is labelled image/jpeg. For example, 'a.png' becomes
                    // 'data:image/png;base64,...' between the original quotes.
                    var dataUriContent = $"data:{(fileName.ToUpperInvariant().EndsWith("PNG") ? "image/png" : "image/jpeg")};base64,{dataContentPicture}";
                    htmlContent = htmlContent.Substring(0, imageSourceStart) + "<imgdone src=\"" + dataUriContent + imageSourceContent.Substring(imageSourceEnd);
                }
                else
                {
                    // Missing files keep their original source; only the tag name changes so the
                    // loop can pass them.
                    htmlContent = htmlContent.Substring(0, imageSourceStart) + "<imgdone src=\"" + imageSourceContent;
                }

                hasImgToSkipp = htmlContent.Contains("<img src=\"");
            }
            // Restores the real tag name on every processed image.
            htmlContent = htmlContent.Replace("<imgdone src=\"", "<img src=\"");


            sb.Append(htmlContent);
            sb.Append("</body></html>");
            
            return sb.ToString();
        }

        public static bool OpenUrlAlwaysIntern(string urlCheck)
        {
            return urlCheck != null && (urlCheck.StartsWith("file:") || urlCheck.StartsWith("youtube") || urlCheck == "about:blank");
        }

        /// <summary>
        /// True for mailto, tel, sms and geo schemes and for URLs ending exactly in '.pdf'. The
        /// match is case-sensitive, so '.PDF' or 'x.pdf?dl=1' do not match.
        /// </summary>
        public static bool OpenUrlAlwaysExtern(string urlCheck)
        {
            return urlCheck != null && (urlCheck.StartsWith("mailto:") || urlCheck.StartsWith("tel:") || urlCheck.StartsWith("sms:") || urlCheck.StartsWith("geo:") || urlCheck.EndsWith(".pdf"));
        }

        public static string SafeUrlCompare(String link)
        {
            if(string.IsNullOrEmpty(link))
            {
                return link;
            }

            string res = link;
            if (res.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                res = res.Remove(0, "http://".Length);
            }

            if (res.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                res = res.Remove(0, "https://".Length);
            }

            if (res.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
            {
                res = res.Remove(0, "www.".Length);
            }

            if (res.EndsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                res = res.Remove(res.Length - 1, 1);
            }

            if (res.Contains('/'))
            {
                res = res.Remove(res.IndexOf('/'));
            }

            return res;
        }

        /// <summary>
        /// Builds a full-page browser view for a URL element and wires its navigation events. The
        /// returned Grid stacks, in one cell and in this child order, the web view, a loading
        /// overlay, and (unless hidden) the back and next buttons; ManageBackButtonPressed and
        /// ReloadWebUrl read children by these indexes. checkRequest may claim any navigation by
        /// returning true, which cancels it in the view.
        /// </summary>
        public static View BuildJSWebElement(INavigation navigation, IViewElementParent parent, DataContentPageElement element, CheckRequest checkRequest, bool fullScreenEnabled = false)
        {
            string jsQuery;
            // These flags, together with firstUrl and timerHook below, are captured by OnNavigate,
            // OnNavigated and the button handlers, so they keep state for the whole life of this
            // view.
            bool executeScriptAfterload = false;
            bool specialUrl = false;
            bool disableFirstUrl = false;

            int opacity = 240;
            // Longest time the overlay stays up after a navigation starts when an after-load
            // script is set; zero or less disables the fallback timer.
            int maxLoadingDisplayTimeAfterNavigatingIsCalled = 5000; // in milliseconds

            // A non-empty after-load script turns on the overlay and the script run after each
            // matching navigation.
            jsQuery = element.ScriptAfterload;
            if (!string.IsNullOrEmpty(jsQuery))
            {
                executeScriptAfterload = true;
            }

            // The formatted URL is read before the reload tag below clears it, and '|' is escaped
            // before loading.
            string newUrl = ConvertUrlForCustomCMS(element.UrlFormatted);
            newUrl = SafeEscapeUrl(newUrl);
            
            if (element.Tags != null)
            {
                if (element.Tags.Where(t => t == "useoriginalurlonreload").Any())
                {
                    // With this tag the element's UrlFormatted is cleared after this first use;
                    // ReloadWebUrl does the same and then reloads the raw Url.
                    element.UrlFormatted = null;
                }
            }
            
            // GET INIT
            var webView = new CustomWebView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0),
                HideNavigationAlways = element.HideBackForwardNavigation
            };
            // Full-screen and geolocation support in the web view follow the caller's flag and the
            // 'usegeowebchrome' tag.
            webView.FullScreenEnableWebChrome = fullScreenEnabled;
            if (element.Tags != null)
            {
                if (element.Tags.Where(t => t == "usegeowebchrome").Any())
                {
                    webView.GeoWebChrome = true;
                }
            }
            webView.Source = new UrlWebViewSource
            {
                Url = newUrl
            };

            // Single-cell grid: every child added later overlaps the web view in cell (0,0), and
            // later children are drawn on top.
            var layout = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = 0,
                Margin = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
            };

            // Button size comes from this height: each button is 4 points smaller and has a
            // 2-point margin, so it fills the bar height exactly.
            float webNavigationHeight = UiHelper.WebNavigationHeight;

            var  backgroundColor = DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Background.BackgroundColor);

            var webLoading = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = 0,
                Margin = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = backgroundColor.MultiplyAlpha(opacity),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            // The spinner colour contrasts with the overlay: black when the overlay's luminosity
            // is above 0.6, white otherwise.
            var activityIndicator = new ActivityIndicator
            {
                IsRunning = true, 
                HorizontalOptions = LayoutOptions.Center, 
                VerticalOptions = LayoutOptions.Center,
                Color = webLoading.BackgroundColor.GetLuminosity() > 0.6 ? Colors.Black : Colors.White
            };


            webLoading.Add(activityIndicator,0,0);
            
            // Marker URLs keep the overlay up from the start; unlike CheckRequest, these checks
            // are case-sensitive.
            if (element.Url.Contains("OPEN_TELMERIX_PAGE_ELEMENT_ID") || 
                element.Url.Contains("TELMERIX_ADD_FAVORITE") ||
                element.Url.Contains("PASS_USER_PARAMETERS_TO_URL") || 
                element.Url.Contains("APP_INJECT_"))
            {
                specialUrl = true;
                webLoading.IsVisible = true;
            }
            
            // Fallback timer shared by both handlers; each new navigation stops the previous
            // timer, so only one is alive at a time.
            CancellableTimer timerHook = null;
            // First URL seen by OnNavigate; later marker handling compares against it to tell the
            // initial load from links followed afterwards.
            string firstUrl = string.Empty;

            // Decides whether the web view may load sourceUrl. It records the first URL, lets
            // always-internal URLs through and sends mail, phone and pdf-type URLs out. It then
            // handles contact picking, page opening, favorites and value injection in that order,
            // and gives checkRequest and the tag rules a chance to claim the URL. Finally it shows
            // the overlay with a fallback timer. args is a WebNavigatingEventArgs only for
            // navigating events; otherwise most branches skip setting Cancel.
            async Task OnNavigate(string sourceUrl, WebNavigationEventArgs args)
            {
                WebNavigatingEventArgs navigatingArgs = args as WebNavigatingEventArgs;
                string sourceUrlInjected = sourceUrl;

                if (String.IsNullOrEmpty(firstUrl))
                {
                    firstUrl = sourceUrlInjected;
                }
                
                // Always-internal URLs are explicitly allowed and skip every other rule.
                if (WebElement.OpenUrlAlwaysIntern(sourceUrl))
                {
                    if (navigatingArgs != null)
                    {
                        navigatingArgs.Cancel = false;
                    }
                }
                else if (WebElement.OpenUrlAlwaysExtern(sourceUrl))
                {
                    navigatingArgs.Cancel = true;
                    TelmerixHelper.OpenUriInMainThread(new Uri(sourceUrl));
                }
                else
                {
                    // SELECT_CONTACT opens the device contact picker and always cancels the
                    // navigation; the result reaches the page through a JavaScript call, not a
                    // page load.
                    if (sourceUrlInjected.Contains("SELECT_CONTACT"))
                    {
                        UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                        {
                            // The picker is shown only once contact read permission is granted. A
                            // refused permission or a picker failure leaves contact null, and
                            // nothing is sent.
                            if(await TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission> { new Permissions.ContactsRead()}))
                            {
                                Contact contact = null;
                                try
                                {
                                    contact = await Contacts.PickContactAsync();
                                }
                                catch (Exception e)
                                {
                                    // Make sure permission has been accorded. Permissions are required to read and write Contacts
                                }
                                if (contact != null)
                                {
                                    var givenName = contact.GivenName;
                                    var familyName = contact.FamilyName;
                                    var contactPhonesList = new List<string>();
                                    var contactEmailList = new List<string>();
                                    if (contact.Phones != null && contact.Phones.Count > 0)
                                    {
                                        foreach (var phone in contact.Phones)
                                        {
                                            if (!string.IsNullOrEmpty(phone.PhoneNumber))
                                            {
                                                // Spaces are removed from each value, e.g. '06 12 34
                                                // 56 78' becomes '0612345678'; empty values are
                                                // skipped.
                                                contactPhonesList.Add(phone.PhoneNumber.Replace(" ", string.Empty));
                                            }
                                        }
                                    }
                                    if (contact.Emails != null && contact.Emails.Count > 0)
                                    {
                                        foreach (var email in contact.Emails)
                                        {
                                            if (!string.IsNullOrEmpty(email.EmailAddress))
                                            {
                                                contactEmailList.Add(email.EmailAddress.Replace(" ", string.Empty));
                                            }
                                        }
                                    }
                                    // Calls the page's contactSelected(givenName, familyName,
                                    // phones, emails). Names are sent as JSON string literals. The
                                    // lists are serialized twice so the page receives JSON text,
                                    // e.g. a list holding 0612 arrives as the string '["0612"]'.
                                    await webView.EvaluateJavaScriptAsyncPlatformSafe($"contactSelected({JsonConvert.SerializeObject(givenName ?? string.Empty)}, " +
                                                                                      $"{JsonConvert.SerializeObject(familyName ?? string.Empty)}, " +
                                                                                      $"{JsonConvert.SerializeObject(JsonConvert.SerializeObject(contactPhonesList))}, " +
                                                                                      $"{JsonConvert.SerializeObject(JsonConvert.SerializeObject(contactEmailList))})");
                                }
                            }
                        });

                        navigatingArgs.Cancel = true;

                        return;
                    }
                    if (sourceUrlInjected.Contains("OPEN_TELMERIX_PAGE_ELEMENT_ID")) 
                    {
                        // The element's own first load may carry the marker and is allowed to
                        // continue; any later link carrying it is cancelled and opens the target
                        // page instead.
                        if (firstUrl != sourceUrlInjected && navigatingArgs != null)
                        {
                            navigatingArgs.Cancel = true;
                        }
                        await OpenTelmerixPage(navigation, sourceUrlInjected);
                    }
                    if (sourceUrlInjected.Contains("TELMERIX_ADD_FAVORITE"))
                    {
                        int elementId = element.Id;
                        // Favorites recorded from a child of a container use the container's id.
                        if (parent != null && parent.ParentElementType() == (int)ElementType.Container)
                        {
                            elementId = parent.ParentElementId();
                        }
                        await TelmerixHelper.AddToFavorite(navigation, elementId, null, sourceUrlInjected);

                        // When the favorite link was not the first URL, the view is sent back to
                        // the first URL, so the page stays where it was.
                        if (firstUrl != sourceUrlInjected)
                        {
                            if (navigatingArgs != null)
                            {
                                navigatingArgs.Cancel = true;
                            }

                            webView.Source = new UrlWebViewSource
                            {
                                Url = firstUrl
                            };
                        }
                    }
                    if (sourceUrlInjected.Contains("PASS_USER_PARAMETERS_TO_URL") || sourceUrlInjected.Contains("APP_INJECT_"))
                    {
                        // If injection changed the URL, the original request is cancelled and the
                        // injected URL is loaded instead. disableFirstUrl lets OnNavigated route a
                        // later completion of the first URL back through this handler.
                        string injectedUrl = BuildSpecialParametersUrl(sourceUrl);
                        if (injectedUrl != sourceUrl)
                        {
                            disableFirstUrl = true;
                            sourceUrlInjected = injectedUrl;
                            if (navigatingArgs != null)
                            {
                                navigatingArgs.Cancel = true;
                            }
                            webView.Source = new UrlWebViewSource
                            {
                                Url = sourceUrlInjected
                            };
                        }
                    }

                    // The caller's rule runs with the original, not the injected, URL and ends
                    // processing when it claims it.
                    if (checkRequest != null)
                    {
                        if (checkRequest(sourceUrl))
                        {
                            if (navigatingArgs != null)
                            {
                                navigatingArgs.Cancel = true;
                            }
                            return;
                        }
                    }

                    if (element.Tags != null && navigatingArgs != null)
                    {
                        // With 'openlinksexternally', links to other hosts leave the view unless a
                        // tag's internal list keeps them.
                        if (element.Tags.Where(t => t == "openlinksexternally").Any() && CheckRequestAlwaysExtern(element, sourceUrl, false))
                        {
                            navigatingArgs.Cancel = true;
                            return;
                        }
                    }

                    if (element.Tags != null && navigatingArgs != null)
                    {
                        // With an always-external domain list, only listed hosts and share
                        // prefixes leave; other hosts stay inside.
                        if (element.Tags.Where(t => t != null && t.StartsWith("webalwaysexterndomains")).Any() && CheckRequestAlwaysExtern(element, sourceUrl, true))
                        {
                            navigatingArgs.Cancel = true;
                            return;
                        }
                    }

                    // Open-externally links are honoured even when no tag is set.
                    if (navigatingArgs != null && sourceUrl.StartsWith("https://openexternally.app-cdn.example") && CheckRequestAlwaysExtern(element, sourceUrl, true))
                    {
                        navigatingArgs.Cancel = true;
                        return;
                    }

       
                    // Shows the overlay while the page loads. If no completion arrives within 5000
                    // ms, the timer runs OnNavigated itself, which hides the overlay again. Any
                    // earlier timer is stopped first, so only the latest navigation is timed.
                    if (executeScriptAfterload && maxLoadingDisplayTimeAfterNavigatingIsCalled > 0)
                    {
                        webLoading.IsVisible = true;

                        timerHook?.StopTimer();
                        timerHook = null;

                        timerHook = new CancellableTimer(async () => { 
                            timerHook?.StopTimer();
                            await OnNavigated(sourceUrlInjected, args);
                        }, maxLoadingDisplayTimeAfterNavigatingIsCalled, maxLoadingDisplayTimeAfterNavigatingIsCalled); 
                    }
                }
            }

            // Ends a load. After a reload caused by HTTP headers it does nothing once. Otherwise
            // it stores the URL for ReloadWebUrl, routes marker URLs back through OnNavigate when
            // needed, runs the after-load script on pages of the element's host, syncs cookies and
            // hides the overlay.
            async Task OnNavigated(string sourceUrl, WebNavigationEventArgs args)
            {
                // The flag is consumed here, so exactly one completion per such reload is ignored,
                // including its overlay handling.
                if (webView.HttpHeaderRequestReloaded)
                {
                    webView.HttpHeaderRequestReloaded = false;
                    return;
                }

                webView.LastUrlNavigated = sourceUrl;

                // For a marker element whose navigating event has not been seen yet, the marker
                // handling in OnNavigate runs now.
                if (specialUrl && string.IsNullOrEmpty(firstUrl))
                {
                    await OnNavigate(sourceUrl, args);
                }
                else if (specialUrl && disableFirstUrl && sourceUrl == firstUrl)
                {
                    // When injection replaced the first URL, that URL's completion goes through
                    // OnNavigate again instead of hiding the overlay.
                    await OnNavigate(sourceUrl, args);
                }
                else
                {
                    var elementUrlCheck = SafeUrlCompare(element.Url);
                    if (executeScriptAfterload && elementUrlCheck != null && elementUrlCheck.StartsWith(SafeUrlCompare(sourceUrl), StringComparison.OrdinalIgnoreCase))
                    {
                        timerHook?.StopTimer();

                        // The wait after the script is ten times its run time, kept between 100
                        // and 1500 ms: 40 ms gives 400 ms, 5 ms gives 100 ms and 200 ms gives 1500
                        // ms. If the script throws, elapsed stays 0 and the wait is 100 ms.
                        double elapsed = 0.0f;
                        double maxWaitTime = 1500.0f;
                        double minWaitTime = 100.0f;
                        double waitFactor = 10.0f;

                        try
                        {
                            Stopwatch timer = Stopwatch.StartNew();

                            if (!string.IsNullOrEmpty(jsQuery))
                            {
                                await webView.EvaluateJavaScriptAsyncPlatformSafe(jsQuery);
                            }

                            timer.Stop();

                            elapsed = timer.Elapsed.TotalMilliseconds;
                        }
                        catch (Exception e)
                        {
                            Logger.LogError(e);
                        }

                        // Wait before real reload
                        await Task.Delay((int)Math.Max(Math.Min(elapsed * waitFactor, maxWaitTime), minWaitTime));
                    }

                    // Cookies are synced before the load is marked complete.
                    DependencyService.Get<ICookieStoreHook>().ForceSync();

                    webLoading.IsVisible = false;
                    // The overlay is hidden and the view marked complete on every ordinary
                    // completion, whether or not a script ran.
                    webView.IsLoadComplete = true;
                }
            }

            // The standard and the custom trigger events go to the same two handlers.
            webView.Navigating += async (sender, args) => { await OnNavigate(args.Url, args); };
            webView.TriggerNavigating += async (sender, args) => { await OnNavigate(args.Url, args); };
            webView.Navigated += async (sender, args) => { await OnNavigated(args.Url, args); };
            webView.TriggerNavigated += async (sender, args) => { await OnNavigated(args.Url, args); };
            
            // The order of these Add calls sets child indexes 0 and 1, which
            // ManageBackButtonPressed and ReloadWebUrl depend on.
            layout.Add(webView, 0, 0);
            layout.Add(webLoading, 0, 0);
            
            // Back and next buttons are added only when navigation is not hidden; the back button
            // is then child 2.
            if (!element.HideBackForwardNavigation)
            {
                var fontSize = 15;
                var font = Microsoft.Maui.Font.SystemFontOfSize(fontSize);

                var btnPrevious = new Button
                {
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor),
                    CornerRadius = UiHelper.DeviceOnPlatform(5, 0),
                    BorderWidth = 0,
                    BorderColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.TextColor),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = webNavigationHeight - 4,
                    HeightRequest = webNavigationHeight - 4,
                    Margin = 2,
                    ImageSource = new FontImageSource() { FontFamily = "FA-Solid", Glyph = "〈", Size = 20, Color = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.TextColor) }
                };
                btnPrevious.BindingContext = webView;
                // The back button is visible only while the view can go back.
                btnPrevious.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = webView, Path = "CanGoBack" });
                btnPrevious.Clicked += (s, e) => 
                { 
                    // The overlay is shown again for pages that wait on a script or on marker
                    // handling; OnNavigated hides it.
                    if (executeScriptAfterload | specialUrl) 
                    {
                        webLoading.IsVisible = true; 
                    }
                    webView.GoBack(); 
                };

                layout.Add(btnPrevious, 0, 0);

                var btnNext = new Button
                {
                    BackgroundColor = btnPrevious.BackgroundColor,
                    CornerRadius = btnPrevious.CornerRadius,
                    BorderWidth = btnPrevious.BorderWidth,
                    BorderColor = btnPrevious.BorderColor,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = btnPrevious.WidthRequest,
                    HeightRequest = btnPrevious.HeightRequest,
                    Margin = btnPrevious.Margin,
                    ImageSource = new FontImageSource() { FontFamily = "FA-Solid", Glyph = "〉", Size = 20, Color = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.TextColor) }
                };

                btnNext.BindingContext = webView;
                // Next button visibility follows the custom view's CanGoForwardExceptTop property,
                // not CanGoForward.
                btnNext.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = webView, Path = "CanGoForwardExceptTop" });
                btnNext.Clicked += (s, e) => 
                { 
                    if (executeScriptAfterload | specialUrl) 
                    { 
                        webLoading.IsVisible = true; 
                    }
                    webView.GoForward(); 
                };

                layout.Add(btnNext, 0, 0);
            }

            return layout;
        }

        /// <summary>
        /// Opens the page element named by an OPEN_TELMERIX_PAGE_ELEMENT_ID marker. The id follows
        /// the marker and one separator character, may be signed, and ends at the first other
        /// character; '&amp;RESET_NAVIGATION' also resets to the main page. Example:
        /// 'X?OPEN_TELMERIX_PAGE_ELEMENT_ID%3D-42/&amp;RESET_NAVIGATION' gives id -42 with a reset.
        /// Any failure, such as a missing or invalid id, is swallowed.
        /// </summary>
        private static async Task OpenTelmerixPage(INavigation navigation, string sourceUrl)
        {
            try
            {
                var sourceUrlInjected = sourceUrl;
                sourceUrlInjected = sourceUrlInjected.Replace("%3D", "=");
                var str = sourceUrlInjected.Substring(0, sourceUrlInjected.IndexOf("OPEN_TELMERIX_PAGE_ELEMENT_ID", StringComparison.CurrentCulture));
                var idStr = sourceUrlInjected.Substring(sourceUrlInjected.IndexOf("OPEN_TELMERIX_PAGE_ELEMENT_ID", StringComparison.CurrentCulture) + "OPEN_TELMERIX_PAGE_ELEMENT_ID".Length + 1);
                idStr = idStr.Replace("/", string.Empty);
                bool resetNavigation = false;
                if (idStr.Contains("&RESET_NAVIGATION"))
                {
                    resetNavigation = true;
                    idStr = idStr.Replace("&RESET_NAVIGATION", string.Empty);
                }
                
                string id = string.Empty;
                foreach (var c in idStr)
                {
                    // Digits and minus signs are collected, and the first other character ends the
                    // id.
                    if (c < '0' || c > '9')
                    {
                        if (c != '-')
                            break; // Break only if no minus sign
                    }
                    id += c;
                }
                
                // An empty or malformed id makes this throw, and the catch turns that into a
                // no-op.
                var intId = Convert.ToInt32(id);

                // Get the full id
                DataContentBasePageOrElement dataContentPageElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, intId);

                // The id may point to an element or to a page; a page contributes its own element.
                if (dataContentPageElement != null && dataContentPageElement.PageOrElementFound)
                {
                    DataContentPageElement elementToDisplay = null;
                    if (dataContentPageElement.Element != null)
                    {
                        elementToDisplay = dataContentPageElement.Element;
                    }
                    else if (dataContentPageElement.Page != null && dataContentPageElement.Page.Element != null)
                    {
                        elementToDisplay = dataContentPageElement.Page.Element;
                    }

                    // The original URL is stored in shared state before the page is created.
                    LogicHelper.OpenTelmerixPageElementOriginalUrl = sourceUrlInjected;
                    var page = PageManager.CreatePageElement(navigation, null, PageType.Normal, elementToDisplay, null, false);
                    if (page != null)
                    {
                        page.Title = UiHelper.FormatBarTitle(elementToDisplay.Title, elementToDisplay.DesignStylePageSafe());
                        // With the reset flag, the main page is also reopened through the app,
                        // queued on the main thread.
                        if (resetNavigation)
                        {
                            UiHelper.BeginInvokeOnMainThreadSafe(() => {
                                ((App) Application.Current!).OpenMainPage(navigation, false, true);
                            });
                        }
                        await navigation.PushAsync(page);
                    }
                }
            }
            catch (Exception e)
            {
                //Ignore bad url
            }
        }

        /// <summary>
        /// Upper-cases every marker written in any letter case and leaves the rest of the URL
        /// unchanged, e.g. 'app_inject_user_into_url' becomes 'APP_INJECT_USER_INTO_URL'.
        /// </summary>
        private static string UpperCaseMarkers(string url)
        {
            return Regex.Replace(url, "PASS_USER_PARAMETERS_TO_URL|APP_INJECT_[A-Z]+_INTO_URL", m => m.Value.ToUpperInvariant(), RegexOptions.IgnoreCase);
        }

        private static string BuildSpecialParametersUrl(string sourceUrl)
        {
            var sourceUrlInjected = sourceUrl;
            
            sourceUrlInjected = InjectVariables(sourceUrlInjected);

            if (sourceUrlInjected.Contains("PASS_USER_PARAMETERS_TO_URL") && Settings.Account != null)
            {
                sourceUrlInjected = sourceUrlInjected.Substring(0, sourceUrlInjected.IndexOf("PASS_USER_PARAMETERS_TO_URL", StringComparison.CurrentCulture));
                sourceUrlInjected = sourceUrlInjected + "CustomerUser=" + Settings.Account.Email + "&DeviceID=" + UiHelper.DeviceId;
            }
            
            return sourceUrlInjected;
        }

        /// <summary>
        /// Replaces each known APP_INJECT_..._INTO_URL marker, case-sensitively and at every
        /// occurrence, with a value from the current account, device or content. Null or empty
        /// input returns an empty string.
        /// </summary>
        private static string InjectVariables(string url)
        {
            if(string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            var bakUrl = url;
            
            if (bakUrl.Contains("APP_INJECT_USER_INTO_URL"))
            {
                var email = string.Empty;
                if (Settings.Account != null)
                {
                    email = Settings.Account.Email;
                }

                // The email is URL-encoded; without an account the marker is simply removed.
                bakUrl = bakUrl.Replace("APP_INJECT_USER_INTO_URL", HttpUtility.UrlEncode(email));
            }

            if (bakUrl.Contains("APP_INJECT_SESSION_INTO_URL"))
            {
                // Session
                var sessionContainer = new SessionContainer()
                {
                    DeviceId = UiHelper.DeviceId,
                    StartDate = DateTime.UtcNow,
                    AppVersion = UiHelper.InstalledApplicationVersion,
                    DeviceType = LogicHelper.IsCurrentPlatformiOS ? "1" : "2"
                };
                if (Settings.Account != null)
                {
                    sessionContainer.User = Settings.Account.Email;
                }
                
                // Encrypt
                var encryptedSessionBase64 = string.Empty;
                // The session JSON is encrypted only when the current content has an encryption
                // key. That key is first decrypted with the client's symmetrical key, and the
                // result serves as the password for the session.
                if (LogicState.CurrentDataContent != null && !string.IsNullOrEmpty(LogicState.CurrentDataContent.EncryptionKey))
                {
                    var sessionJson = JsonConvert.SerializeObject(sessionContainer);
                    var decryptedPassword = TelmerixHelper.DecryptSymmetrical(LogicState.CurrentDataContent.EncryptionKey, PushApiClient.SymmetricalKey());
                    encryptedSessionBase64 = TelmerixHelper.EncryptSymmetrical(sessionJson, decryptedPassword);
                }
                // The encrypted Base64 is URL-encoded because Base64 can contain '+', '/' and '='.
                var encodedEncryptedSessionBase64 = HttpUtility.UrlEncode(encryptedSessionBase64);

                bakUrl = bakUrl.Replace("APP_INJECT_SESSION_INTO_URL", encodedEncryptedSessionBase64);
            }

            if (bakUrl.Contains("APP_INJECT_USERHASH_INTO_URL"))
            {
                var email = string.Empty;
                if (Settings.Account != null)
                {
                    email = Settings.Account.Email;
                }

#pragma warning disable CA1311 // Specify a culture or use an invariant version
                var metodId = 23; // CONST METHOD FOR Email
                var toHash = metodId + email;
#pragma warning restore CA1311 // Specify a culture or use an invariant version
                var emailHash = TelmerixHelper.BuildMd5Hash(PushApiClient.AddSecretKey(toHash));

                bakUrl = bakUrl.Replace("APP_INJECT_USERHASH_INTO_URL", HttpUtility.UrlEncode(emailHash));
            }
            
            if (bakUrl.Contains("APP_INJECT_DEVICE_INTO_URL"))
            {
                bakUrl = bakUrl.Replace("APP_INJECT_DEVICE_INTO_URL", HttpUtility.UrlEncode(UiHelper.DeviceId));
            }
            
            if (bakUrl.Contains("APP_INJECT_LANGUAGE_INTO_URL"))
            {
                // The language code comes from the current setting through
                // LogicConstants.ApiLanguage.
                bakUrl = bakUrl.Replace("APP_INJECT_LANGUAGE_INTO_URL", LogicConstants.ApiLanguage(Settings.CurrentLanguage));
            }
            
            if (bakUrl.Contains("APP_INJECT_APPVERSION_INTO_URL"))
            {
                bakUrl = bakUrl.Replace("APP_INJECT_APPVERSION_INTO_URL", UiHelper.InstalledApplicationVersion);
            }
            
            if (bakUrl.Contains("APP_INJECT_DEVICETYPE_INTO_URL"))
            {
                // Device type is '1' on iOS and '2' on other platforms, the same values the
                // session uses.
                bakUrl = bakUrl.Replace("APP_INJECT_DEVICETYPE_INTO_URL", LogicHelper.IsCurrentPlatformiOS ? "1" : "2");
            }

            if (bakUrl.Contains("APP_INJECT_DATEHASH_INTO_URL"))
            {
                var now = DateTime.Now;
#pragma warning disable CA1305 // Specify IFormatProvider
#pragma warning disable CA1311 // Specify a culture or use an invariant version
                var metodId = 23; // CONST METHOD FOR Email
                // Hashes the method id with today's local date in yyyyMMdd form, so the value
                // changes once per local day.
                var toHash = metodId + now.ToString("yyyyMMdd");
#pragma warning restore CA1311 // Specify a culture or use an invariant version
#pragma warning restore CA1305 // Specify IFormatProvider
                var emailHash = TelmerixHelper.BuildMd5Hash(PushApiClient.AddSecretKey(toHash));

                bakUrl = bakUrl.Replace("APP_INJECT_DATEHASH_INTO_URL", HttpUtility.UrlEncode(emailHash));
            }
            
            url = bakUrl;
            
            return url;
        }

        /// <summary>
        /// Handles the hardware back button for a page built by BuildJSWebElement and returns true
        /// when it consumed the press; mainContainer's first child must be that layout. A visible,
        /// enabled back button, or (without buttons) a view that can go back, navigates back.
        /// Otherwise the root page defers to the app and other pages to parentBackButtonPressed.
        /// Any failure, such as an unexpected child layout, also defers to the parent.
        /// </summary>
        public static bool ManageBackButtonPressed(Grid mainContainer, DataContentPageElement currentElement, Func<bool> parentBackButtonPressed)
        {
            try
            {
                var layout = (Grid)mainContainer.Children[0];
                var webView = (WebView)layout.Children[0];
                var loader = (Grid)layout.Children[1];
                Button backButton = null;
                // Child 2 exists only when back/next navigation is shown.
                if (layout.Children.Count >= 3)
                {
                    backButton = (Button)layout.Children[2];
                }
                    
                if (backButton != null && backButton.IsEnabled && backButton.IsVisible)
                {
                    // Pages with an after-load script show the overlay again until OnNavigated
                    // hides it.
                    if (!string.IsNullOrEmpty(currentElement.ScriptAfterload))
                    {
                        loader.IsVisible = true;
                    }
                    webView.GoBack();
                    return true;
                }
                
                // Without buttons, the view's own history decides; when the back button exists but
                // is hidden, this branch is skipped.
                if (backButton == null && webView.CanGoBack)
                {
                    if (!string.IsNullOrEmpty(currentElement.ScriptAfterload))
                    {
                        loader.IsVisible = true;
                    }
                    
                    webView.GoBack();
                    return true;
                }

                // At the root page, back handling goes to the app itself.
                if (UiHelper.IsRootPage())
                {
                    return App.ManageBackPressed(false);
                }

                return parentBackButtonPressed();
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                return parentBackButtonPressed();
            }
        }

        private static string ConvertUrlForCustomCMS(string url)
        {
            var newUrl = url;

            return newUrl;
        }

        /// <summary>
        /// Escapes only the pipe character, e.g. 'a|b' becomes 'a%7Cb'; null and empty input pass
        /// through.
        /// </summary>
        private static string SafeEscapeUrl(string url)
        {
            var safeUrl = url;
            if (string.IsNullOrEmpty(safeUrl))
            {
                return safeUrl;
            }

            safeUrl = safeUrl.Replace("|", "%7C");

            return safeUrl;
        }

        /// <summary>
        /// Reloads the web view of a BuildJSWebElement layout and shows the overlay until the next
        /// completion. Missing layout parts or a non-URL source end it quietly. The
        /// 'useoriginalurlonreload' tag reloads the element's raw Url; otherwise the last completed
        /// URL is used, falling back to the current source. Errors are logged.
        /// </summary>
        public static void ReloadWebUrl(Grid mainContainer, DataContentPageElement currentElement)
        {
            try
            {
                if (currentElement == null)
                {
                    return;
                }

                var layout = mainContainer;
                if (layout == null) return;
                var webLayer = layout.Children[0] as Grid;
                if (webLayer == null) return;
                // The web view and overlay are children 0 and 1 of the first child.
                if (webLayer.Children.Count < 2) return;
                var webView = webLayer.Children[0] as WebView;
                var loader = webLayer.Children[1] as Grid;

                if (webView != null && loader != null)
                {
                    var source = webView.Source as UrlWebViewSource;
                    if (source != null)
                    {
                        loader.IsVisible = true;
                       
                        if (currentElement.Tags != null)
                        {
                            if (currentElement.Tags.Where(t => t == "useoriginalurlonreload").Any())
                            {
                                currentElement.UrlFormatted = null;
                                // Assigning a string relies on its implicit conversion to a URL
                                // web view source.
                                webView.Source = currentElement.Url;
                                return;
                            }
                        }

                        // OnNavigated sets LastUrlNavigated, so after in-page navigation the
                        // reload stays on the page the user reached.
                        if (!String.IsNullOrEmpty((webView as CustomWebView).LastUrlNavigated))
                        {
                            webView.Source = (webView as CustomWebView).LastUrlNavigated;
                        }
                        else
                        {
                            webView.Source = source.Url;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }

        /// <summary>
        /// Called when a child page is popped; reloads only when the element has the
        /// 'pageactivatedafterchildpopreload' tag.
        /// </summary>
        public static void PageActivatedAfterChildPop(Grid mainContainer, DataContentPageElement currentElement)
        {
            if (currentElement != null && currentElement.Tags != null)
            {
                if (currentElement.Tags.Where(t => t == "pageactivatedafterchildpopreload").Any())
                {
                    ReloadWebUrl(mainContainer, currentElement);
                }
            }
        }

        public static void PageDestroyed(Grid mainContainer, DataContentPageElement currentElement)
        {
        }

        public static void AppearedHook(Grid mainContainer, DataContentPageElement currentElement)
        {
        }

    }
}
