/*
 * Shows one content element inside a vertical scroll view whose only content is a stack layout.
 * The constructor builds the scroll view and the stack at once, but creates the element itself
 * through ElementManager only after a UI animation delay, on the main thread. A GPS localization
 * manager is created when any tag starts with "gpsmanager"; it is initiated after the element is
 * added, told when the page is shown again, and cleaned when the page is destroyed. Scroll events
 * are passed on to children, and the stack's elements are cleaned once the page loses its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
    public class SimpleScrollStackContent : ContentPageExtended, IViewElementParent
    {
        /// <summary>
        /// Holds the created view element and, for some element types, a trailing expandable
        /// filler; child notifications and scroll forwarding go over its children.
        /// </summary>
        private readonly StackLayoutDefault stack;
        private readonly DataContentPageElement contentElement;
        /// <summary>
        /// Non-null only when a tag starts with "gpsmanager"; set back to null in
        /// PageDestroyedHook, after which the other GPS calls are skipped.
        /// </summary>
        private GPSLocalizationManager gpsLocalizationManager;

        /// <inheritdoc />
        public SimpleScrollStackContent(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement)
        {
            if (contentElement == null)
            {
                throw new ArgumentNullException(nameof(contentElement));
            }

            // The style supplies the scroll view background color and the stack padding.
            var designStyle = contentElement.DesignStylePageSafe();
            IsModal = isModal;
            this.contentElement = contentElement;

            // The prefix match is case-sensitive, so "gpsmanager" and "gpsmanager-x" both enable
            // the manager while "GPSManager" does not; a null Tags list leaves it unset.
            if (this.contentElement.Tags?.Where(t =>
                    t.StartsWith("gpsmanager", StringComparison.InvariantCulture)).Count() > 0)
            {
                this.gpsLocalizationManager = new GPSLocalizationManager();
            }

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.Background.BackgroundColor),
                Padding = 0,
                Margin = 0
            };
            // Every change of scroll position reaches ScrollViewScrolled, which passes it on to
            // the children.
            scrollView.Scrolled += ScrollViewScrolled;
            
            // Map elements get zero padding; every other type uses the style's platform padding.
            this.stack = new StackLayoutDefault
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = contentElement.ElementType == ElementType.Map ? 0 : designStyle.PaddingPlatform,
                BackgroundColor = Color.Transparent
            };

            // Element creation waits for UiConstants.DelayForUiAnimation, and the continuation
            // returns to the main thread because Xamarin.Forms views must be changed there; the
            // stack is still empty when the constructor returns.
            Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith(task =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var element = await ElementManager.CreateViewElement(this, contentElement.ElementType,
                        contentElement.ElementSubType, contentElement, null,
                        this);
                    this.stack.Children.Add(element);

                    // On iOS an Html element is given the full device height as its height
                    // request.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        if (contentElement.ElementType == ElementType.Html)
                        {
                            element.HeightRequest = UiHelper.DeviceHeightFull;
                        }
                    }
                    
                    // For a null type and for the map and list types, an expandable empty view is
                    // added after the element; every other type instead passes its background
                    // color on to the stack.
                    if (contentElement.ElementType == null ||
                        contentElement.ElementType == ElementType.Map ||
                        contentElement.ElementType == ElementType.List ||
                        contentElement.ElementType == ElementType.EventsList ||
                        contentElement.ElementType == ElementType.GeolocationList)
                    {
                        this.stack.Children.Add(UiHelper.EmptyExpandableView());
                    }
                    else
                    {
                        this.stack.BackgroundColor = element.BackgroundColor;
                    }
                    // The GPS manager is initiated only after the element is in the stack.
                    if (this.gpsLocalizationManager != null)
                    {
                        await this.gpsLocalizationManager?.Initiate(this.contentElement);
                    }
                });
            });

            // The scroll view becomes the page content while element creation is still pending.
            scrollView.Content = this.stack;
            this.Content = scrollView;
        }

        /// <summary>
        /// Provides access to the used stacklayout.
        /// </summary>
        public StackLayout StackLayout => this.stack;

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void PageDestroyedHook()
        {
            base.PageDestroyedHook();
            if (this.gpsLocalizationManager != null)
            {
                this.gpsLocalizationManager?.Clean();
                this.gpsLocalizationManager = null;
            }
        }

        /// <inheritdoc />
        public override void PageActivatedAfterChildPop()
        {
            // After a child page is popped, the bars are refreshed for this element, then each
            // child implementing IElementParentPageEvent is told, then the GPS manager, if still
            // present.
            base.PageActivatedAfterChildPop();
            UiHelper.RefreshNavigationAndStatusBar(this.contentElement);
            
            foreach (var child in this.stack.Children)
            {
                if (child is IElementParentPageEvent childView)
                {
                    childView.PageActivatedAfterChildPop();
                }
            }

            if (this.gpsLocalizationManager != null)
            {
                this.gpsLocalizationManager?.GPSPageDisplayed();
            }
        }

        /// <summary>
        /// Fires the scroll scrieved event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">The scrolled event argument.</param>
        private void ScrollViewScrolled(object sender, ScrolledEventArgs e)
        {
            // Children that do not implement IViewElementChild are skipped.
            foreach (var childView in stack.Children)
            {
                (childView as IViewElementChild)?.ScrollViewScrolled();
            }
        }

        /// <inheritdoc />
        public float MaximalWidth()
        {
            return UiHelper.DeviceWidth;
        }

        /// <inheritdoc />
        public void ChildLoaded(int elementId)
        {
        }

        /// <inheritdoc />
        public int ParentElementId()
        {
            return this.contentElement.Id;
        }

        /// <inheritdoc />
        public int ParentElementType()
        {
            return this.contentElement.Type;
        }

        /// <inheritdoc />
        public bool ScrollEnabled()
        {
            // Always reports scrolling as enabled to child elements.
            return true;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // A null Parent means the page has been detached, so the stack's elements are passed
            // to CleanElementsAfterParentDispose.
            if (this.Parent == null)
            {
                ContentPageExtended.CleanElementsAfterParentDispose(this.stack);
            }
        }
    }
}
