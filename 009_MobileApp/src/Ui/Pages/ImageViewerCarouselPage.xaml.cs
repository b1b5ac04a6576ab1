/*
 * Shows a set of content elements as swipeable full-screen image pages, one ImageViewerPage per
 * element, opening on the element whose Id matches the requested one. The navigation bar starts
 * hidden, and one tap gesture shared by every child's content toggles it.
 */
using Xamarin.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.ViewElement;
using MobileApp.Ui.Helper;
using FFImageLoading.Forms;
using MobileApp.Logic;
using MobileApp.Ui.Navigation;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic.Platform.Hook;

namespace MobileApp.Ui.Pages
{
    public class ImageViewerCarouselPage : CarouselPage, IPageCommon, IAnimationPage
    {
        public ImageViewerCarouselPage()
        {
        }

        public ImageViewerCarouselPage(DataContentPageElement[] items, int selectedItem)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            SupportLandscape = true;
            // One recognizer instance is added to every child page, so a tap on any image toggles
            // the bar of this carousel page, not of the child.
            var gesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            gesture.Tapped += (s, a) =>
            {
                var hasBar = NavigationPage.GetHasNavigationBar(this);
                NavigationPage.SetHasNavigationBar(this, !hasBar);
            };
            foreach (var element in items)
            {
                var page = new ImageViewerPage(element);
                page.Content.GestureRecognizers.Add(gesture);
                Children.Add(page);
                // If no element's Id matches, SelectedItem is left unset; if several match, the
                // last one wins.
                if (element.Id == selectedItem)
                {
                    SelectedItem = page;
                }
            }
        }

        #region IPageCommon

        public bool IsModal
        {
            get;
            set;
        }

        public PageAnimationType PageAnimationType
        {
            get
            {
                return PageAnimationType.None;
            }
        }

        public bool SupportLandscape { get; set; }

        public bool ForceLandscape { get; set; }

        /// <summary>
        /// Back navigation is never intercepted by this page.
        /// </summary>
        public bool CancellableBack()
        {
            return false;
        }

        public void PageStateChangedHidden()
        {
        }

        public void PageStateChangedDestroyed()
        {
        }

        public bool OnPopAllowed()
        {
            return true;
        }

        #endregion
    }
}
