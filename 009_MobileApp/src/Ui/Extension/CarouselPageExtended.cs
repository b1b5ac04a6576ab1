/*
 * A CarouselPage that reports swipes, page changes and page-list changes, and feeds appear and
 * disappear events to a platform page hook. Outside callers raise the events through the On...
 * methods. Lifecycle and back-navigation questions go through public wrappers to protected virtual
 * hooks, which subclasses override. The hook service is looked up once per instance and may be
 * absent, so every use checks it for null first. With no override, a back press is not cancelled
 * and a pop is allowed.
 */
using System;
using MobileApp.Common.Enums;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    public class CarouselPageExtended : CarouselPage, IPageCommon, IAnimationPage
    {
        public bool IsModal { get; set; }
        public bool SupportLandscape { get; set; }
        public bool ForceLandscape { get; set; }

        public event EventHandler SwipeDown;
        public event EventHandler SwipeUp;
        public event EventHandler SwipeLeft;
        public event EventHandler SwipeRight;
        public event EventHandler PagesModified;
        public Action<int> PageChanged { get; set; }
        public PageAnimationType PageAnimationToUse { get; set; }

        /// <summary>
        /// Resolved from DependencyService when the page is built. It can be null when no
        /// implementation is registered, so both lifecycle overrides skip it in that case.
        /// </summary>
        private readonly Logic.Platform.Hook.IPageHook pageHelper = DependencyService.Get<Logic.Platform.Hook.IPageHook>();

        /// <summary>
        /// IsModal is false until a caller sets it. The platform hook receives that value on each
        /// appearance.
        /// </summary>
        public CarouselPageExtended()
        {
            IsModal = false;

            if (SpecificUiConstants.CustomBackButtonText != null)
            {
                NavigationPage.SetBackButtonTitle(this, SpecificUiConstants.CustomBackButtonText);
            }
        }

        public void OnSwipeDown()
        {
            if (SwipeDown != null)
            {
                // The event is raised with null EventArgs, so handlers must not read the args. The
                // other raisers below do the same.
                SwipeDown(this, null);
            }
        }

        public void OnSwipeUp()
        {
            if (SwipeUp != null)
            {
                SwipeUp(this, null);
            }
        }

        public void OnSwipeLeft()
        {
            if (SwipeLeft != null)
            {
                SwipeLeft(this, null);
            }
        }

        public void OnSwipeRight()
        {
            if (SwipeRight != null)
            {
                SwipeRight(this, null);
            }
        }

        public void OnPagesModified()
        {
            if (PagesModified != null)
            {
                PagesModified(this, null);
            }
        }

        public void OnPageChanged(int currentPage)
        {
            if (PageChanged != null)
            {
                // PageChanged is a single callback property rather than an event, so assigning it
                // replaces any earlier handler.
                PageChanged(currentPage);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (pageHelper != null)
            {
                pageHelper.OnAppearing(IsModal);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (pageHelper != null)
            {
                pageHelper.OnDisappearing();
            }
        }

        public PageAnimationType PageAnimationType
        {
            get { return PageAnimationToUse; }
        }

        /// <summary>
        /// Returns false unless a subclass overrides CancellableBackHook.
        /// </summary>
        public bool CancellableBack()
        {
            return CancellableBackHook();
        }

        protected virtual bool CancellableBackHook()
        {
            return false;
        }

        public void PageStateChangedHidden()
        {
            PageHidden();
        }

        public void PageStateChangedDestroyed()
        {
            PageDestroyed();
        }

        public void PageHidden()
        {
            PageHiddenHook();
        }

        protected virtual void PageHiddenHook()
        {
        }

        public void PageDestroyed()
        {
            PageDestroyedHook();
        }

        protected virtual void PageDestroyedHook()
        {
        }

        /// <summary>
        /// The call runs through OnPopAllowed, then PopAllowed, then PopAllowedHook, which defaults
        /// to true. Overriding the hook changes what both public names return.
        /// </summary>
        public bool OnPopAllowed()
        {
            return PopAllowed();
        }

        public bool PopAllowed()
        {
            return PopAllowedHook();
        }

        protected virtual bool PopAllowedHook()
        {
            return true;
        }
    }
}
