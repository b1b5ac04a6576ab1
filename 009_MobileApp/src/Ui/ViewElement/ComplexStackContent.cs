/*
 * Shows a content element as a page whose children are built into a vertical stack inside a scroll
 * view. When the element has Html children, the non-Html children placed after the first Html
 * child start hidden, and the later Html children start transparent. Each ChildLoaded report marks
 * its child as loaded, and once every earlier child has loaded, the children from the top down to
 * the end of the loaded run are revealed in order. Independently, a timer reveals every stack
 * child about three seconds after the children are built, unless the page is destroyed first.
 * Scroll and page-return events are passed on to children that implement the matching interfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Logic;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
    /// <summary>
    /// The page is itself the IViewElementParent handed to every child it builds, so children call
    /// back into ChildLoaded and the query methods below.
    /// </summary>
    public class ComplexStackContent : ContentPageExtended, IViewElementParent
    {
        /// <summary>
        /// Milliseconds to wait on iOS after revealing an Html or picture-gallery child before
        /// revealing the next one.
        /// </summary>
        private const int DelayAfterComplexElementDisplay = 300;
        private StackLayoutDefault stack;
        private ScrollView scrollView;
        private int maxHeightChanges;
        private View emptyExpandableView;
        private DataContentPageElement currentElement;
        private GPSLocalizationManager gpsLocalizationManager;
        private bool hasHtmlContent;
        /// <summary>
        /// Pairs each placed child's element Id with whether it is Html, in stack order; the
        /// position of an Id here is also its index in loadedChilds and in the stack.
        /// </summary>
        private List<KeyValuePair<int, bool>> htmlLoadingContentList;
        /// <summary>
        /// Volatile because it is written by PageDestroyedHook and read by the reveal loop on a
        /// background continuation.
        /// </summary>
        private volatile bool isDestroyed;
        /// <summary>
        /// One flag per placed child: non-Html children start true and Html children start false
        /// until ChildLoaded reports them.
        /// </summary>
        private IList<bool> loadedChilds = new List<bool>();

        public ComplexStackContent(DataContentPageElement contentElement, bool isModal,
            PageAnimationType pageAnimation) : base(pageAnimation, contentElement)
        {
            // A null element throws at once, before anything else is built.
            currentElement = contentElement ?? throw new ArgumentNullException(nameof(contentElement));
            var style = contentElement.DesignStylePageSafe();
            IsModal = isModal;

            // A GPS manager is created only when at least one tag begins with "gpsmanager"; with
            // no tags the comparison is against null and is false.
            if (currentElement.Tags?.Where(t => t.StartsWith("gpsmanager", StringComparison.InvariantCulture)).Count() > 0)
            {
                gpsLocalizationManager = new GPSLocalizationManager(false);
            }

            scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = style.Background.BackgroundColor.ConvertFromHex(),
                Padding = style.PaddingPlatform
            };
            scrollView.Scrolled += ScrollViewScrolled;

            stack = new StackLayoutDefault
            {
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            // Children are built only after the long UI animation delay, then on the main thread
            // because they are added to the live stack.
            Task.Delay(UiConstants.DelayForUiAnimationLong).ContinueWith(task =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    maxHeightChanges = stack.Children.Count * 5;

                    if (contentElement.Childs != null)
                    {
                        // One entry per placed child in Childs order, true for Html. ShareLink children
                        // skipped below are skipped here too, so indexes line up with loadedChilds.
                        htmlLoadingContentList = new List<KeyValuePair<int, bool>>();
                        var firstIndexHtmlElement = -1;
                        var index = 0;
                        foreach (var ele in contentElement.Childs)
                        {
                            // ShareLink children are placed only when tagged "position.content";
                            // all other ShareLinks are left out of the stack entirely.
                            if (ele.ElementType == ElementType.ShareLink && ele.Tags?.Any(t => t == "position.content") != true) continue;
                            if (ele.ElementType == ElementType.Html)
                            {
                                // first Index after scrollView rendering
                                if (firstIndexHtmlElement == -1)
                                {
                                    firstIndexHtmlElement = index;
                                }

                                hasHtmlContent = true;
                                htmlLoadingContentList.Add(new KeyValuePair<int, bool>(ele.Id, true));
                            }
                            else
                            {
                                htmlLoadingContentList.Add(new KeyValuePair<int, bool>(ele.Id, false));
                            }

                            index++;
                        }

                        index = 0;
                        foreach (var childElement in contentElement.Childs)
                        {
                            if (childElement.ElementType == ElementType.ShareLink && childElement.Tags?.Any(t => t == "position.content") != true) continue;

                            // Children are built one at a time and awaited, so stack order matches
                            // Childs order minus the skipped ShareLinks.
                            var viewElement = await ElementManager.CreateViewElement(this,
                                childElement.ElementType, childElement.ElementSubType, childElement, null);
                            stack.Children.Add(viewElement);
                            loadedChilds.Add(childElement.ElementType != ElementType.Html);
                            // Children above the first Html child stay visible. Non-Html children
                            // below it are hidden, except picture galleries, which stay in the
                            // layout at zero opacity. Example: [Text, Html, Image] leaves Text
                            // shown and hides Image.
                            if (hasHtmlContent && childElement.ElementType != ElementType.Html && index > firstIndexHtmlElement)
                            {
                                if (childElement.ElementType != ElementType.GalleryOnlyForPictures)
                                    stack.Children[index].IsVisible = false;
                                else
                                    stack.Children[index].Opacity = 0;
                            }
                            else if (childElement.ElementType == ElementType.Html && index > firstIndexHtmlElement)
                                stack.Children[index].Opacity = Device.RuntimePlatform == Device.iOS ? 0.01 : 0;
                            index++;
                        }
                    }
                    
                    // The expandable filler goes last, so its index is past every child tracked in
                    // loadedChilds.
                    emptyExpandableView = UiHelper.EmptyExpandableView();
                    stack.Children.Add(emptyExpandableView);

                    if (gpsLocalizationManager != null)
                        await gpsLocalizationManager?.Initiate(currentElement);

                    // Fallback reveal: after three seconds every stack child, the filler included,
                    // is shown one per 10 ms. The loop stops once the page is destroyed, and any
                    // exception ends it silently.
                    Task.Delay(3000).ContinueWith(async task1 =>
                    {
                        try
                        {
                            for (var position = 0; position < stack.Children.Count; position++)
                            {
                                if (isDestroyed) break;
                                var positionIntern = position;
                                Device.BeginInvokeOnMainThread(() => DisplayElement(positionIntern));
                                await Task.Delay(10);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
                });
            });
            scrollView.Content = stack;
            Content = scrollView;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// On returning from a child page, the bars are refreshed and the event is forwarded to
        /// each child that implements IElementParentPageEvent, then to the GPS manager if one
        /// exists.
        /// </summary>
        public override void PageActivatedAfterChildPop()
        {
            base.PageActivatedAfterChildPop();
            UiHelper.RefreshNavigationAndStatusBar(currentElement);
            foreach (var element in stack.Children)
                if (element is IElementParentPageEvent ele)
                    ele.PageActivatedAfterChildPop();
            gpsLocalizationManager?.GPSPageDisplayed();

        }

        protected override void PageDestroyedHook()
        {
            // Set before cleanup so a running fallback reveal loop stops at its next step.
            isDestroyed = true;
            base.PageDestroyedHook();
            if (gpsLocalizationManager != null)
            {
                gpsLocalizationManager?.Clean();
                gpsLocalizationManager = null;
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // A null Parent means the page was removed, so the stack's elements are cleaned up.
            if (Parent == null)
                CleanElementsAfterParentDispose(stack);
        }

        void ScrollViewScrolled(object sender, ScrolledEventArgs e)
        {
            // Children that are not IViewElementChild become null through the cast and are skipped
            // by the null-conditional call.
            foreach (var childView in from View childView in stack.Children let childViewIVe = childView as IViewElementChild select childViewIVe)
                childView?.ScrollViewScrolled();
        }

        public float MaximalWidth()
        {
            return UiHelper.DeviceWidth;
        }

        public void ChildLoaded(int elementId)
        {
            ChooseElementToDisplayAfterHtmlLoading(elementId);
        }

        public int ParentElementId()
        {
            return currentElement.Id;
        }

        public int ParentElementType()
        {
            return currentElement.Type;
        }

        public bool ScrollEnabled()
        {
            return false;
        }

        /// <summary>
        /// Example: with flags [false(Html), true, false(Html), true], loading the first Html sets
        /// index 0 and reveals 0..1, since index 2 stops the run. Loading the second Html then
        /// finds 0..1 done and reveals 0..3. An unknown Id, or a repeat report, does nothing.
        /// </summary>
        private void ChooseElementToDisplayAfterHtmlLoading(int elementId)
        {
            if (htmlLoadingContentList != null)
            {
                var index = htmlLoadingContentList.FindIndex(x => x.Key == elementId);
                if (index != -1)
                {
                    if (loadedChilds[index] == true) return;
                    loadedChilds[index] = true;
                    for (var i = 0; i < index; i++)
                    {
                        // Any earlier child still loading blocks the reveal; that child's own
                        // report will reveal this one later.
                        if (loadedChilds[i] == false) return;
                    }

                    var endIndex = index;
                    // Extends the reveal over the following children that are already loaded,
                    // stopping at the first one still pending.
                    for (var i = index + 1; i < loadedChilds.Count; i++)
                    {
                        if (loadedChilds[i] == false) break;
                        endIndex = i;
                    }

                    Task.Run(async () =>
                    {
                        for (var position = 0; position <= endIndex; position++)
                        {
                            var positionIntern = position;
                            Device.BeginInvokeOnMainThread(() => { DisplayElement(positionIntern); });
                            // On iOS, an Html or picture-gallery child is followed by a pause
                            // before the next reveal is posted.
                            if (Device.RuntimePlatform == Device.iOS && (currentElement.Childs[position].ElementType == ElementType.Html || currentElement.Childs[position].ElementType == ElementType.GalleryOnlyForPictures))
                                await Task.Delay(DelayAfterComplexElementDisplay);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Reveals each index from startIndex to endIndex inclusive.
        /// </summary>
        private void DisplayElement(int startIndex, int endIndex)
        {
            for (int i = startIndex; i <= endIndex; i++)
            {
                DisplayElement(i);
            }
        }

        private void DisplayElement(int index)
        {
            try
            {
                // Out-of-range indexes are ignored, and any exception from the view is swallowed,
                // so repeated or late reveals are harmless.
                if (index > -1 && index < stack.Children.Count)
                {
                    stack.Children[index].IsVisible = true;
                    stack.Children[index].Opacity = 1;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
