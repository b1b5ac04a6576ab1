/*
 * Shows page elements in web views and decides what happens when links inside them are followed.
 * The constructor fills a view either with HTML built by PrepareWebContent, which inlines locally
 * stored pictures as base64 data, or with a URL, and sizes itself to its content once loading
 * ends. BuildJSWebElement instead returns a grid holding a web viewer, a loading overlay and
 * optional back and forward buttons, wired to local Navigating and Navigated handlers that share
 * captured state such as the first URL seen and a fallback timer. Both paths look for marker words
 * in URLs: markers open another app page, add a favorite, pick a contact, or have user, session,
 * device and similar values injected by BuildSpecialParametersUrl and InjectVariables. Links to
 * other hosts are compared through SafeUrlCompare, which cuts a URL down to its host, and can be
 * handed to the system to open outside the app.
 */
namespace MobileApp.Ui.ViewElement
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using MobileApp.Common.ApiContainer;
    using MobileApp.Common.Enums;
    using MobileApp.Helpers;
    using MobileApp.Logic;
    using MobileApp.Logic.Containers;
    using MobileApp.Logic.Platform.Hook;
    using MobileApp.Logic.Service;
    using MobileApp.Resources;
    using MobileApp.Ui.Container;
    using MobileApp.Ui.Controls;
    using MobileApp.Ui.Extension;
    using MobileApp.Ui.Helper;
    using Newtonsoft.Json;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using static Xamarin.Essentials.Permissions;

    /// <summary>
    /// Web view for one page element; when a load reports a positive content height, it takes that
    /// height and tells its parent through ChildLoaded.
    /// </summary>
    public class WebElement : WebViewExtended, IViewElementChild
    {
        /// <summary>
        /// May be null; when set it supplies the scroll setting, receives the loaded notification
        /// and can supply the favorite's element id.
        /// </summary>
        private IViewElementParent parent;

        /// <summary>
        /// Element whose content, URL, tags and design style drive this view; the constructor
        /// rejects null, so it is set for the life of the instance.
        /// </summary>
        private DataContentPageElement element;

        public WebElement(IViewElementParent parent, ElementType elementType, DataContentPageElement element, ContentPageExtended page = null, string addedCss = null)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            this.parent = parent;
            this.element = element;
            this.Page = page;
            // The landscape setting of the element is pushed onto the page only when a page was
            // passed.
            if (this.Page != null)
            {
                this.Page.SupportLandscape = element.SupportLandscape;
            }

            if (parent != null)
            {
                // Without a parent the base view keeps its own scroll setting.
                this.ScrollEnabled = parent.ScrollEnabled();
            }

            this.VerticalOptions = LayoutOptions.StartAndExpand;
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.BackgroundColor = DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Background.BackgroundColor);
            // True only for Url elements; CheckRequest uses it to limit URL injection on such
            // views to the element's own host.
            this.ExternalSite = elementType == ElementType.Url;
            // Height and the parent notification are applied only when the content height is above
            // zero, so a load that reports zero leaves the height untouched and the parent is not
            // told about it.
            this.LoadFinished = (sender, e) =>
                {
                    if (this.ContentHeight > 0)
                    {
                        this.HeightRequest = this.ContentHeight;
                        this.parent?.ChildLoaded(this.element.Id);
                    }
                };

            // Gives the base view this instance's CheckRequest, which returns true for links it
            // deals with itself and false for links the view may load.
            this.CheckRequestFeedback = this.CheckRequest;
            // The source is set after a 50 ms delay and on the main thread; building HTML is async
            // because local picture files are read.
            Task.Delay(50).ContinueWith(task =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (elementType == ElementType.Html || elementType == ElementType.News)
                        {
                            // Html elements use Content and News elements use HtmlContent; element
                            // types other than Html, News and Url leave Source unset.
                            string htmlSource = await PrepareWebContent(elementType == ElementType.Html ? element.Content : element.HtmlContent, element.DesignStylePageSafe().Web.Css, addedCss, element.NoResizeOfPictures, element.ScriptInHeader);
                            this.Source = new HtmlWebViewSource { Html = htmlSource };
                        }
                        else if (elementType == ElementType.Url)
                        {
                            this.Source = new UrlWebViewSource { Url = element.UrlFormatted };
                        }
                    });
                });
        }

        /// <summary>
        /// True for the file scheme, for anything starting with "youtube" and for about:blank; null
        /// gives false. Such URLs skip every marker and external check in the navigating handler
        /// and in CheckRequestAlwaysExtern.
        /// </summary>
        public static bool OpenUrlAlwaysIntern(string urlCheck)
        {
            return urlCheck != null && (urlCheck.StartsWith("file:") || urlCheck.StartsWith("youtube") || urlCheck == "about:blank");
        }

        public void ScrollViewScrolled()
        {
            this.Refresh();
        }

        /// <summary>
        /// Builds a full HTML document in this order: viewport meta, element CSS, added CSS, global
        /// stylesheet link, jQuery, the optional picture resize script, the optional header script,
        /// then the body with local pictures inlined.
        /// </summary>
        internal static async Task<string> PrepareWebContent(string htmlContent, string css, string addedCss = null, bool noResizeOfPictures = false, string scriptInHeader = null)
        {
            var sb = new StringBuilder();
            sb.Append("<!DOCTYPE HTML><html><head>");
            sb.Append("<meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0, user-scalable=0, minimum-scale=1.0, maximum-scale=1.0\">");
            string readyCss = css;
            // On iOS, font paths that point into the Android asset folder are rewritten to the
            // Fonts folder.
            if (!string.IsNullOrEmpty(readyCss) && Device.RuntimePlatform == Device.iOS)
            {
                readyCss = readyCss.Replace("file:///android_asset/", "Fonts/");
            }

            sb.Append(readyCss);
            if (!string.IsNullOrEmpty(addedCss))
            {
                if (!string.IsNullOrEmpty(css))
                {
                    // StringBuilder.Replace acts on every closing style tag already in the
                    // builder, so addedCss lands before each one; if css is non-empty but has no
                    // closing style tag, addedCss is not added.
                    sb.Replace("</style>", "\n" + addedCss + "</style>");
                }
                else
                {
                    sb.Append("<style>" + addedCss + "</style>");
                }
            }

            string globalCss = "https://appcenter.example/" + LogicState.CurrentDataContent.CssName;
            if (!string.IsNullOrEmpty(globalCss))
            {
                sb.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"" + globalCss + "\">");
            }

            // One of three script tags is chosen by platform, one of them loading a bundled copy
            // from the Android asset folder; the resize script below needs jQuery to be loaded
            // first.
            sb.Append(UiHelper.DeviceOnPlatform("<script src=\"https://ajax.googleapis.com/ajax/libs/jquery/3.4.1/jquery.min.js\"></script>", "<script src=\"file:///android_asset/jquery.min.js\"></script>", "<script src=\"https://ajax.googleapis.com/ajax/libs/jquery/3.4.1/jquery.min.js\"></script>"));
            if (!noResizeOfPictures)
            {
                // Once the document is ready, every img loses its width and height attributes and
                // is styled to full width.
                sb.Append("<script>$(document).ready(function(){ $('img').removeAttr('width').removeAttr('height').attr('style', 'width:100%'); });</script>");
            }

            if (!string.IsNullOrEmpty(scriptInHeader))
            {
                sb.Append(scriptInHeader);
            }

            sb.Append("</head><body>");
            if (string.IsNullOrEmpty(htmlContent))
            {
                // Null content becomes empty so the search below can run.
                htmlContent = string.Empty;
            }

            // Each pass takes the first remaining opening image tag and renames it imgdone so the
            // next search does not find it again; the renamed tags are turned back after the loop.
            // The loop ends when no tag is left or when a tag's source has no closing quote.
            const string ImageSourceStartCompare = "<img src=\"";
            bool openTag = htmlContent.Contains(ImageSourceStartCompare);
            IFileSystemHook filesystemHook = DependencyService.Get<IFileSystemHook>();
            while (openTag)
            {
                int imageSourceStart = htmlContent.IndexOf(ImageSourceStartCompare);
                if (imageSourceStart < 0)
                {
                    break;
                }

                string imageSourceContent = htmlContent.Substring(imageSourceStart + ImageSourceStartCompare.Length);
                int imageSourceEnd = imageSourceContent.IndexOf("\"");
                if (imageSourceEnd < 0)
                {
                    break;
                }

                string source = imageSourceContent.Substring(0, imageSourceEnd);
                // Only the file name of the source is used and is looked up in medias/pictures, so
                // a source whose path ends in "photo.PNG" is read from that folder whatever its
                // directory part.
                string fileName = Path.GetFileName(source);
                string localFilePath = Path.Combine("medias", "pictures");
                bool fileExists = filesystemHook.Exists(Path.Combine(localFilePath), fileName);
                string encodedImage = string.Empty;
                if (fileExists)
                {
                    encodedImage = Convert.ToBase64String(await filesystemHook.ReadBinaryAsync(Path.Combine(localFilePath), fileName));
                    // A name ending in "png", in any case, gives image/png; every other name is
                    // labelled image/jpeg.
                    string encapsulateToHtml = "data:" + (fileName.ToLowerInvariant().EndsWith("png") ? "image/png" : "image/jpeg") + ";base64," + encodedImage;
                    // The source value is swapped for the data URI and the rest of the tag is kept
                    // from its closing quote on.
                    htmlContent = htmlContent.Substring(0, imageSourceStart) + "<imgdone src=\"" + encapsulateToHtml + imageSourceContent.Substring(imageSourceEnd);
                }
                else
                {
                    // A picture missing from local storage keeps its original source; only the tag
                    // is renamed.
                    htmlContent = htmlContent.Substring(0, imageSourceStart) + "<imgdone src=\"" + imageSourceContent;
                }

                openTag = htmlContent.Contains(ImageSourceStartCompare);
            }

            htmlContent = htmlContent.Replace("<imgdone src=\"", ImageSourceStartCompare);
            sb.Append(htmlContent);
            sb.Append("</body></html>");
            return sb.ToString();
        }

        /// <summary>
        /// Returns a grid stacking a web viewer, a loading overlay and, unless hidden, back and
        /// forward buttons in one cell. The local handlers OnNavigating and OnLoadFinished share
        /// the captured firstUrl, disableFirstUrl, specialUrl and timerHook, and OnLoadFinished can
        /// call OnNavigating again for special URLs.
        /// </summary>
        public static async Task<View> BuildJSWebElement(IViewElementParent parent, DataContentPageElement element, CheckRequest checkRequest, bool fullScreenEnabled = false)
        {
            var specialUrl = false;
            bool disableFirstUrl = false;
            int alphaDark = 240;
            // Interval in milliseconds of the fallback timer that ends the loading state when a
            // script is to run after load.
            int maxLoadingDisplayTimeAfterNavigatingIsCalled = 1000;
            string jsQuery = element.ScriptAfterload;
            bool executeScriptAfterload = false;
            if (!string.IsNullOrEmpty(jsQuery))
            {
                executeScriptAfterload = true;
            }

            // The source is read before the tag check below can clear UrlFormatted, so this viewer
            // still loads the formatted URL.
            string sourceUrl = element.UrlFormatted;
            if (element.Tags != null)
            {
                if (element.Tags.Where(t => t == "useoriginalurlonreload").Count() > 0)
                {
                    element.UrlFormatted = null;
                }
            }

            var webView = new WebViewer()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                HideNavigationAlways = element.HideBackForwardNavigation,
                FullScreenEnableWebChrome = fullScreenEnabled,
                Source = sourceUrl
            };

            // One star row and one star column; every child goes into cell 0,0, so children added
            // later are drawn on top of earlier ones.
            Grid webContainer = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            float barHeight = UiHelper.WebNavigationHeight;
            Color backgroundColor = DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Background.BackgroundColor);
            var webLoading = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = backgroundColor.MultiplyAlpha(alphaDark),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            // The spinner is black on overlays with luminosity above 0.6 and white otherwise, so
            // it stays visible against the background.
            webLoading.Children.Add(
                new ActivityIndicator()
                {
                    IsRunning = true,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Color = webLoading.BackgroundColor.Luminosity > 0.6 ? Color.Black : Color.White
                }, 0, 0);

            // URLs carrying a marker start with the overlay shown; OnLoadFinished hides it after
            // the markers are handled.
            if (element.Url.Contains("OPEN_TELMERIX_PAGE_ELEMENT_ID") ||
                    element.Url.Contains("TELMERIX_ADD_FAVORITE") ||
                        element.Url.Contains("PASS_USER_PARAMETERS_TO_URL") ||
                            element.Url.Contains("APP_INJECT_"))
            {
                specialUrl = true;
                webLoading.IsVisible = true;
            }

            // Timer started on navigation when a script runs after load; a new navigation stops
            // and replaces the previous one.
            CancellableTimer timerHook = null;
            string firstUrl = string.Empty;

            // Called from Navigating, where the args can cancel the load, and from OnLoadFinished
            // or the timer with Navigated args, where navigatingArgs is null and nothing can be
            // cancelled.
            async Task OnNavigating(string url, WebNavigationEventArgs args)
            {
                WebNavigatingEventArgs navigatingArgs = args as WebNavigatingEventArgs;
                string sourceUrlInjected = url;
                // The first URL seen is kept; the open-page, favorite and injection steps compare
                // against it.
                if (firstUrl == string.Empty)
                {
                    firstUrl = sourceUrlInjected;
                }

                // Always-internal URLs load at once and skip every marker and external check.
                // navigatingArgs is null when called from a finished load.
                if (WebElement.OpenUrlAlwaysIntern(url))
                {
                    if (navigatingArgs != null)
                    {
                        navigatingArgs.Cancel = false;
                    }

                    return;
                }

                // Asks for contacts permission, lets the user pick a contact and calls the page's
                // contactSelected function with the first name, family name and JSON arrays of
                // phone numbers and email addresses; a failed pick leaves the contact null and
                // nothing is called. The link itself is cancelled.
                if (sourceUrlInjected.Contains("SELECT_CONTACT"))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (await TelmerixHelper.CheckPermissions(
                                new List<BasePlatformPermission>()
                                {
                                    new Xamarin.Essentials.Permissions.ContactsRead()
                                }))
                        {
                            Contact contact = null;
                            try
                            {
                                contact = await Xamarin.Essentials.Contacts.PickContactAsync();
                            }
                            catch (Exception)
                            {
                            }

                            if (contact != null)
                            {
                                string firstName = contact.GivenName;
                                string familyName = contact.FamilyName;

                                var phones = new List<string>();
                                var mails = new List<string>();
                                if (contact.Phones != null && contact.Phones.Count > 0)
                                {
                                    foreach (var ph in contact.Phones)
                                    {
                                        if (!string.IsNullOrEmpty(ph.PhoneNumber))
                                        {
                                            // Spaces are removed from each value, so "12 34 56" is
                                            // passed as "123456"; empty values are skipped.
                                            phones.Add(ph.PhoneNumber.Replace(" ", string.Empty));
                                        }
                                    }
                                }

                                if (contact.Emails != null && contact.Emails.Count > 0)
                                {
                                    foreach (var em in contact.Emails)
                                    {
                                        if (!string.IsNullOrEmpty(em.EmailAddress))
                                        {
                                            mails.Add(em.EmailAddress.Replace(" ", string.Empty));
                                        }
                                    }
                                }

                                // Each value is escaped for a single-quoted JavaScript string; the
                                // JSON arrays keep their double quotes, which need no escaping
                                // inside single quotes.
                                await webView.EvaluateJavascript("contactSelected('" + EscapeJavascriptString(firstName) + "', '" + EscapeJavascriptString(familyName) + "', '" + EscapeJavascriptString(JsonConvert.SerializeObject(phones)) + "', '" + EscapeJavascriptString(JsonConvert.SerializeObject(mails)) + "')");
                            }
                        }
                    });
                    navigatingArgs.Cancel = true;
                    return;
                }

                // The first URL itself is not cancelled; the page is opened and the remaining
                // checks still run for the same URL.
                if (sourceUrlInjected.Contains("OPEN_TELMERIX_PAGE_ELEMENT_ID"))
                {
                    if (firstUrl != sourceUrlInjected && navigatingArgs != null)
                    {
                        navigatingArgs.Cancel = true;
                    }

                    await OpenTelmerixPage(sourceUrlInjected);
                }

                // If the parent reports element type 11, the favorite is stored under the parent's
                // element id instead of this element's id.
                if (sourceUrlInjected.Contains("TELMERIX_ADD_FAVORITE"))
                {
                    int parentId = element.Id;
                    if (parent != null && parent.ParentElementType() == 11)
                    {
                        parentId = parent.ParentElementId();
                    }

                    await TelmerixHelper.AddToFavorite(parentId, null, sourceUrlInjected);
                    // After adding the favorite from a later link, the view is sent back to the
                    // first URL so it stays on the original page.
                    if (firstUrl != sourceUrlInjected)
                    {
                        if (navigatingArgs != null)
                        {
                            navigatingArgs.Cancel = true;
                        }

                        webView.Source = firstUrl;
                    }
                }

                // Injection is only done for the element's own host. When the URL changes, the
                // load is cancelled and the injected URL loaded instead, and disableFirstUrl lets
                // OnLoadFinished repeat this step for the first URL; if nothing is replaced, the
                // load simply goes on.
                if ((sourceUrlInjected.Contains("PASS_USER_PARAMETERS_TO_URL") || sourceUrlInjected.Contains("APP_INJECT_")) && IsElementHost(element, url))
                {
                    string injectedUrl = BuildSpecialParametersUrl(url);
                    if (injectedUrl != url)
                    {
                        disableFirstUrl = true;
                        sourceUrlInjected = injectedUrl;
                        if (navigatingArgs != null)
                        {
                            navigatingArgs.Cancel = true;
                        }

                        webView.Source = sourceUrlInjected;
                    }
                }

                // Checked in order: the caller's check, the openlinksexternally tag (other hosts
                // open outside by default), the webalwaysexterndomains tag (other hosts stay
                // inside unless listed), the open-externally host, and finally the loading state
                // when a script runs after load. The first branch whose condition holds ends the
                // chain.
                if (checkRequest != null && checkRequest.Invoke(url))
                {
                    if (navigatingArgs != null)
                    {
                        navigatingArgs.Cancel = true;
                    }
                }
                else if (element.Tags != null && navigatingArgs != null && element.Tags.Where(t => t == "openlinksexternally").Count() > 0 && CheckRequestAlwaysExtern(element, url, false))
                {
                    navigatingArgs.Cancel = true;
                }
                else if (element.Tags != null && navigatingArgs != null && element.Tags.Where(t => t != null && t.StartsWith("webalwaysexterndomains")).Count() > 0 && CheckRequestAlwaysExtern(element, url, true))
                {
                    navigatingArgs.Cancel = true;
                }
                else if (navigatingArgs != null && url.StartsWith("https://openexternally.appcenter.example") && CheckRequestAlwaysExtern(element, url, true))
                {
                    navigatingArgs.Cancel = true;
                }
                else if (executeScriptAfterload && maxLoadingDisplayTimeAfterNavigatingIsCalled != 0)
                {
                    webLoading.IsVisible = true;
                    timerHook?.StopTimer();
                    timerHook = null;
                    timerHook = new CancellableTimer(
                        async () =>
                        {
                            timerHook?.StopTimer();
                            await OnLoadFinished(sourceUrlInjected, args);
                        },
                        maxLoadingDisplayTimeAfterNavigatingIsCalled,
                        maxLoadingDisplayTimeAfterNavigatingIsCalled);
                }
            }

            // Ends a load: for special URLs it may run OnNavigating again so markers are handled;
            // otherwise it runs the after-load script, waits, syncs cookies, hides the overlay and
            // marks the load complete.
            async Task OnLoadFinished(string url, WebNavigationEventArgs args)
            {
                // A reload triggered by the HTTP header request is skipped once and its flag
                // cleared.
                if (webView.HttpHeaderRequestReloaded)
                {
                    webView.HttpHeaderRequestReloaded = false;
                    return;
                }

                // A special URL that finishes before any Navigating call is handled as a
                // navigation, so its markers still take effect.
                if (specialUrl && firstUrl == string.Empty)
                {
                    await OnNavigating(url, args);
                }
                else if (specialUrl & disableFirstUrl && url == firstUrl)
                {
                    await OnNavigating(url, args);
                }
                else
                {
                    if (executeScriptAfterload)
                    {
                        timerHook?.StopTimer();

                        double elapsed = 0;
                        double maxWaitTime = 1500;
                        double minWaitTime = 100;
                        double waitFactor = 10;
                        try
                        {
                            Stopwatch codeTimer = Stopwatch.StartNew();
                            if (!string.IsNullOrEmpty(jsQuery))
                            {
                                await webView.EvaluateJavascript(jsQuery);
                            }

                            codeTimer.Stop();
                            elapsed = codeTimer.Elapsed.TotalMilliseconds;
                        }
                        catch (Exception e)
                        {
                            Logger.LogError(e);
                        }

                        // Wait is ten times the script time, kept between 100 and 1500 ms: 30 ms
                        // gives 300 ms, 5 ms gives 100 ms and 200 ms gives 1500 ms. A failed
                        // script leaves elapsed at 0, so the wait is 100 ms.
                        await Task.Delay((int)Math.Max(Math.Min(elapsed * waitFactor, maxWaitTime), minWaitTime));
                    }

                    // Cookies are synced before the overlay is hidden and the load is marked
                    // complete.
                    DependencyService.Get<ICookieStoreHook>().ForceSync();
                    webLoading.IsVisible = false;
                    webView.IsLoadComplete = true;
                }
            }

            // Both handlers are wired to the viewer before it is placed into the grid.
            webView.Navigating += async (sender, args) =>
            {
                await OnNavigating(args.Url, args);
            };

            webView.Navigated += async (sender, args) =>
            {
                await OnLoadFinished(args.Url, args);
            };

            // The overlay is added after the viewer so it covers it; the buttons added later sit
            // above both.
            webContainer.Children.Add(webView, 0, 0);
            webContainer.Children.Add(webLoading, 0, 0);

            if (!element.HideBackForwardNavigation)
            {
                var btnBackButton = new Xamarin.Forms.Button()
                {
                    Text = "<",
                    TextColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.TextColor),
                    Font = Xamarin.Forms.Font.SystemFontOfSize(NamedSize.Large),
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor),
                    CornerRadius = UiHelper.DeviceOnPlatform(5, 0, 0),
                    BorderWidth = 0,
                    BorderColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.TextColor),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = UiHelper.DeviceOnPlatform(barHeight - 4, barHeight, 0),
                    HeightRequest = UiHelper.DeviceOnPlatform(barHeight - 4, barHeight, 0),
                    Margin = UiHelper.DeviceOnPlatform(2, 0, 0)
                };

                // The back button is shown only while the viewer can go back; the forward button
                // below uses CanGoForwardExceptTop the same way.
                btnBackButton.SetBinding(IsVisibleProperty, new Binding { Source = webView, Path = "CanGoBack" });
                btnBackButton.BindingContext = webView;
                // For script or special pages the overlay is shown before going back, and the
                // following load finish hides it again.
                btnBackButton.Clicked += (s, e) =>
                {
                    if (executeScriptAfterload || specialUrl)
                    {
                        webLoading.IsVisible = true;
                    }

                    webView.GoBack();
                };

                webContainer.Children.Add(btnBackButton, 0, 0);
                var btnForwardButton = new Xamarin.Forms.Button()
                {
                    Text = ">",
                    TextColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.TextColor),
                    Font = Xamarin.Forms.Font.SystemFontOfSize(NamedSize.Large),
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor),
                    CornerRadius = UiHelper.DeviceOnPlatform(5, 0, 0),
                    BorderWidth = 0,
                    BorderColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.TextColor),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = UiHelper.DeviceOnPlatform(barHeight - 4, barHeight, 0),
                    HeightRequest = UiHelper.DeviceOnPlatform(barHeight - 4, barHeight, 0),
                    Margin = UiHelper.DeviceOnPlatform(2, 0, 0)
                };

                btnForwardButton.SetBinding(IsVisibleProperty, new Binding { Source = webView, Path = "CanGoForwardExceptTop" });
                btnForwardButton.BindingContext = webView;
                btnForwardButton.Clicked += (s, e) =>
                {
                    if (executeScriptAfterload || specialUrl)
                    {
                        webLoading.IsVisible = true;
                    }

                    webView.GoForward();
                };

                webContainer.Children.Add(btnForwardButton, 0, 0);
            }

            return webContainer;
        }

        /// <summary>
        /// Reads the target element id from the URL, finds that element in the current content and
        /// pushes a new page for it on the navigation page. Any exception, such as an id that is
        /// not a number, is swallowed and nothing opens.
        /// </summary>
        private static async Task OpenTelmerixPage(string sourceUrl)
        {
            try
            {
                string decodeUrl = sourceUrl;
                // A percent-encoded equals sign is decoded first, so the separator skipped after
                // the marker below is a plain equals sign.
                decodeUrl = decodeUrl.Replace("%3D", "=");
                var beforeUrl = decodeUrl.Substring(0, decodeUrl.IndexOf("OPEN_TELMERIX_PAGE_ELEMENT_ID", StringComparison.CurrentCulture));
                // The marker and one separator character after it are skipped, and slashes are
                // removed. Example: ".../OPEN_TELMERIX_PAGE_ELEMENT_ID=42/" gives "42".
                string test = decodeUrl.Substring(decodeUrl.IndexOf("OPEN_TELMERIX_PAGE_ELEMENT_ID", StringComparison.CurrentCulture) + "OPEN_TELMERIX_PAGE_ELEMENT_ID".Length + 1);
                test = test.Replace("/", string.Empty);
                bool resetNavigation = false;
                // The reset flag is taken out of the id text, so "42&RESET_NAVIGATION" gives id 42
                // with a reset of navigation.
                if (test.Contains("&RESET_NAVIGATION"))
                {
                    resetNavigation = true;
                    test = test.Replace("&RESET_NAVIGATION", string.Empty);
                }

                // Convert.ToInt32 throws on text that is not a number, which the catch below
                // swallows.
                int telmerixInternalPageId = Convert.ToInt32(test);
                DataContentBasePageOrElement navigation = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, telmerixInternalPageId);
                if (navigation != null && navigation.Element != null)
                {
                    Page nextPage = PageManager.CreatePageElement(null, PageType.Normal, navigation.Element, null, true, false, PageAnimationType.Default);
                    if (nextPage != null)
                    {
                        nextPage.Title = UiHelper.FormatBarTitle(navigation.Element.Title, navigation.Element.DesignStylePageSafe());
                        if (resetNavigation)
                        {
                            // The main page is reopened on the main thread with modals closed;
                            // this is queued while the push below is awaited directly.
                            Device.BeginInvokeOnMainThread(() => (Application.Current as App).OpenMainPage(openParentPage: false, closeModalsAndPutParentPageInNavigation: true));
                        }

                        await NavigationState.NavigationPage.Navigation.PushAsync(nextPage);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces the APP_INJECT markers first, then, when an account is set, replaces everything
        /// from PASS_USER_PARAMETERS_TO_URL to the end with the account email and device id.
        /// Example: "page?PASS_USER_PARAMETERS_TO_URL&amp;x=1" becomes "page?CustomerUser=" plus
        /// the email plus "&amp;DeviceID=" plus the id, dropping "&amp;x=1".
        /// </summary>
        private static string BuildSpecialParametersUrl(string sourceUrl)
        {
            string url = sourceUrl;
            url = InjectVariables(url);
            if (url.Contains("PASS_USER_PARAMETERS_TO_URL") && Settings.Account != null)
            {
                var beforeUrl = url.Substring(0, url.IndexOf("PASS_USER_PARAMETERS_TO_URL", StringComparison.CurrentCulture));
                url = beforeUrl + "CustomerUser=" + Settings.Account.Email + "&DeviceID=" + UiHelper.DeviceId;
            }

            return url;
        }

        /// <summary>
        /// Replaces each known marker, all its occurrences, by its value; null or empty input gives
        /// an empty string. User, session, hash and device values are URL-encoded; language, app
        /// version and device type are inserted as they are. Unknown APP_INJECT markers remain in
        /// the URL.
        /// </summary>
        private static string InjectVariables(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            string urlInjected = url;
            if (urlInjected.Contains("APP_INJECT_USER_INTO_URL"))
            {
                string userContent = string.Empty;
                if (Settings.Account != null)
                {
                    userContent = Settings.Account.Email;
                }

                urlInjected = urlInjected.Replace("APP_INJECT_USER_INTO_URL", HttpUtility.UrlEncode(userContent));
            }

            if (urlInjected.Contains("APP_INJECT_SESSION_INTO_URL"))
            {
                // Session of device id and UTC start time, plus the account email when logged in,
                // serialized to JSON and encrypted; without an encryption key in the current
                // content the marker is replaced by an empty string.
                SessionContainer session = new SessionContainer
                {
                    DeviceId = UiHelper.DeviceId,
                    StartDate = DateTime.UtcNow
                };

                if (Settings.Account != null)
                {
                    session.User = Settings.Account.Email;
                }

                string result = string.Empty;
                if (LogicState.CurrentDataContent != null && !string.IsNullOrEmpty(LogicState.CurrentDataContent.EncryptionKey))
                {
                    var sessionRawContent = JsonConvert.SerializeObject(session);
                    var intern = TelmerixHelper.DecryptSymmetrical(LogicState.CurrentDataContent.EncryptionKey, PushApiClient.SymmetricalKey());
                    result = TelmerixHelper.EncryptSymmetrical(sessionRawContent, intern);
                }

                var urlEncoded = HttpUtility.UrlEncode(result);
                urlInjected = urlInjected.Replace("APP_INJECT_SESSION_INTO_URL", urlEncoded);
            }

            if (urlInjected.Contains("APP_INJECT_USERHASH_INTO_URL"))
            {
                string userHash = string.Empty;
                if (Settings.Account != null)
                {
                    userHash = Settings.Account.Email;
                }

                // The account email, or an empty string when logged out, is prefixed with 75,
                // passed through AddSecretKey and hashed with MD5.
                string toHash = string.Format("{0}{1}", 75, userHash);
                string hash = TelmerixHelper.BuildMd5Hash(PushApiClient.AddSecretKey(toHash));
                urlInjected = urlInjected.Replace("APP_INJECT_USERHASH_INTO_URL", HttpUtility.UrlEncode(hash));
            }

            if (urlInjected.Contains("APP_INJECT_DEVICE_INTO_URL"))
            {
                urlInjected = urlInjected.Replace("APP_INJECT_DEVICE_INTO_URL", HttpUtility.UrlEncode(UiHelper.DeviceId));
            }

            if (urlInjected.Contains("APP_INJECT_LANGUAGE_INTO_URL"))
            {
                urlInjected = urlInjected.Replace("APP_INJECT_LANGUAGE_INTO_URL", LogicConstants.ApiLanguage(Settings.CurrentLanguage));
            }

            if (urlInjected.Contains("APP_INJECT_APPVERSION_INTO_URL"))
            {
                urlInjected = urlInjected.Replace("APP_INJECT_APPVERSION_INTO_URL", UiHelper.InstalledApplicationVersion);
            }

            if (urlInjected.Contains("APP_INJECT_DEVICETYPE_INTO_URL"))
            {
                // Device type is "1" on iOS and "2" on every other platform.
                urlInjected = urlInjected.Replace("APP_INJECT_DEVICETYPE_INTO_URL", Device.RuntimePlatform == Device.iOS ? "1" : "2");
            }

            if (urlInjected.Contains("APP_INJECT_DATEHASH_INTO_URL"))
            {
                // Built the same way from the local date in yyyyMMdd form, so the value changes at
                // local midnight.
                string toHash = string.Format("{0}{1}", 75, DateTime.Now.ToString("yyyyMMdd"));
                string hash = TelmerixHelper.BuildMd5Hash(PushApiClient.AddSecretKey(toHash));
                urlInjected = urlInjected.Replace("APP_INJECT_DATEHASH_INTO_URL", HttpUtility.UrlEncode(hash));
            }

            return urlInjected;
        }

        /// <summary>
        /// Reduces the URL to its host; null stays inside and returns false, and file or youtube
        /// links also stay inside. Any other URL is handed to the system and true is returned, even
        /// when the URI is invalid and only an alert is shown.
        /// </summary>
        public static bool DefaultCheckRequest(string url, CheckRequest checkRequestFeedback)
        {
            string rootLink = SafeUrlCompare(url);
            if (rootLink != null && !rootLink.StartsWith("file:") && !rootLink.StartsWith("youtube"))
            {
                try
                {
                    TelmerixHelper.OpenUri(new Uri(url));
                }
                catch (Exception)
                {
                    NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the link was dealt with outside the view and false when the view
        /// should load it. Always-internal URLs and URLs on the element's own host return false;
        /// other hosts go through the share hosts, the open-externally host, the tag lists and
        /// finally the default.
        /// </summary>
        public static bool CheckRequestAlwaysExtern(DataContentPageElement element, string url, bool defaultIsIntern)
        {
            var compare = SafeUrlCompare(element.Url);
            var newUrl = SafeUrlCompare(url);
            if (WebElement.OpenUrlAlwaysIntern(newUrl))
            {
                return false;
            }

            if (compare != newUrl)
            {
                string allowInternDomains = element.Tags?.Where(t => t.StartsWith("weballowinterndomains=")).FirstOrDefault();
                List<string> allowFinding = new List<string>();
                if (allowInternDomains != null)
                {
                    // Tag values are semicolon lists, so "weballowinterndomains=a.test;b.test"
                    // gives a.test and b.test; empty entries are dropped. Entries are matched
                    // exactly and case-sensitively against the host from SafeUrlCompare.
                    allowFinding.AddRange(allowInternDomains.Substring("weballowinterndomains=".Length).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }

                string alwaysExternDomains = element.Tags?.Where(t => t.StartsWith("webalwaysexterndomains=")).FirstOrDefault();
                List<string> alwaysFinding = new List<string>();
                if (alwaysExternDomains != null)
                {
                    alwaysFinding.AddRange(alwaysExternDomains.Substring("webalwaysexterndomains=".Length).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }

                if (newUrl.StartsWith("sharefb.appcenter.example"))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The shared link is cut from the original URL at a fixed offset, the
                        // length of the prefix plus one character, and passed to the platform's
                        // Facebook share on the main thread.
                        DependencyService.Get<IDeviceHook>().ShareToFacebook(url.Substring("https://sharefb.appcenter.example?url=".Length + 1));
                    });
                    return true;
                }
                else if (newUrl.StartsWith("share.appcenter.example"))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The same cut is used for the general share sheet, which is opened on the
                        // main thread.
                        await Share.RequestAsync(new ShareTextRequest { Uri = url.Substring("https://share.appcenter.example?url=".Length + 1), Title = "Partage" });
                    });
                    return true;
                }
                else if (newUrl.StartsWith("openexternally.appcenter.example"))
                {
                    url = url.Substring("https://openexternally.appcenter.example?url=".Length + 1);
                    TelmerixHelper.OpenUri(new Uri(url));
                    return true;
                }
                else if (alwaysFinding.Contains(newUrl))
                {
                    TelmerixHelper.OpenUri(new Uri(url));
                    return true;
                }
                else if (allowFinding.Contains(newUrl))
                {
                    return false;
                }
                else if (!defaultIsIntern)
                {
                    TelmerixHelper.OpenUri(new Uri(url));
                    return true;
                }

                return false;
            }

            return false;
        }

        public static string SafeUrlCompare(string link)
        {
            if (string.IsNullOrEmpty(link))
            {
                return link;
            }

            string safe = link;
            if (safe.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                safe = safe.Remove(0, "http://".Length);
            }

            if (safe.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                safe = safe.Remove(0, "https://".Length);
            }

            if (safe.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
            {
                safe = safe.Remove(0, "www.".Length);
            }

            if (safe.EndsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                safe = safe.Remove(safe.Length - 1, 1);
            }

            if (safe.Contains("/"))
            {
                safe = safe.Remove(safe.IndexOf("/"));
            }

            return safe;
        }

        /// <summary>
        /// True only when the element has a URL and both hosts match, ignoring case.
        /// </summary>
        private static bool IsElementHost(DataContentPageElement element, string url)
        {
            string elementHost = SafeUrlCompare(element.Url);
            return !string.IsNullOrEmpty(elementHost) && string.Equals(elementHost, SafeUrlCompare(url), StringComparison.OrdinalIgnoreCase);
        }

        private static string EscapeJavascriptString(string value)
        {
            // Backslashes are doubled before quotes are escaped, so the added backslashes are not
            // doubled again; "it's" becomes "it\'s" and null stays null.
            return value?.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        private static string UpperCaseMarkers(string url)
        {
            // Marker words written in any case are uppercased, leaving the rest of the URL as
            // written, so the case-sensitive marker checks in InjectVariables and
            // BuildSpecialParametersUrl find them.
            return Regex.Replace(url, "PASS_USER_PARAMETERS_TO_URL|APP_INJECT_[A-Z]+_INTO_URL", m => m.Value.ToUpperInvariant(), RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Request check for generated HTML. Marker links are matched in any case and always
        /// cancelled. Their actions run later on the main thread, with the markers read in any case.
        /// </summary>
        private bool CheckRequest(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                if (url.ToUpper().Contains("OPEN_TELMERIX_PAGE_ELEMENT_ID")
                    || url.ToUpper().Contains("TELMERIX_ADD_FAVORITE")
                    || url.ToUpper().Contains("PASS_USER_PARAMETERS_TO_URL")
                    || url.ToUpper().Contains("APP_INJECT_"))
                {
                    Device.BeginInvokeOnMainThread(
                        async () =>
                        {
                            // The uppercased URL is used to detect markers and to open the page;
                            // the favorite gets the URL as written, and injection uses the URL
                            // with only its markers uppercased.
                            string sourceUrl = url.ToUpper();
                            if (sourceUrl.Contains("OPEN_TELMERIX_PAGE_ELEMENT_ID"))
                            {
                                await OpenTelmerixPage(sourceUrl);
                            }

                            if (sourceUrl.Contains("TELMERIX_ADD_FAVORITE"))
                            {
                                int parentId = this.element.Id;
                                if (this.parent != null && this.parent.ParentElementType() == 11)
                                {
                                    parentId = this.parent.ParentElementId();
                                }

                                await TelmerixHelper.AddToFavorite(parentId, null, url);
                            }

                            // On internal HTML any host is injected; on Url elements only links to
                            // the element's own host are. The injected URL is opened by the
                            // system, not loaded in this view.
                            if ((sourceUrl.Contains("PASS_USER_PARAMETERS_TO_URL") || sourceUrl.Contains("APP_INJECT_")) && (!this.ExternalSite || IsElementHost(this.element, url)))
                            {
                                try
                                {
                                    TelmerixHelper.OpenUri(new Uri(WebElement.BuildSpecialParametersUrl(UpperCaseMarkers(url))));
                                }
                                catch (Exception)
                                {
                                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                                }
                            }
                        });
                    // True is returned at once, before the queued actions run, so the link is
                    // never loaded in the view.
                    return true;
                }
            }

            // Links with no marker are compared by host only.
            string currentLink = SafeUrlCompare(this.element.Url);
            string newLink = SafeUrlCompare(url);
            // A link to another host goes to the default check, which opens it externally.
            // Same-host links load in the view.
            if (currentLink != newLink)
            {
                return WebElement.DefaultCheckRequest(url, this.CheckRequestFeedback);
            }

            return false;
        }
    }
}
