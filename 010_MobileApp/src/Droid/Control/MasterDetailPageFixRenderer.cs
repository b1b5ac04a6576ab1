/*
 * Locks the drawer of a MasterDetailPageFix page closed or unlocks it, based on its
 * IsGestureEnabledIntern property, and checks again each time that property changes. On each
 * element change the property handler moves from the old page to the new one. The drawer is
 * unlocked once, the first time setup runs.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using MobileApp.Ui.Extension;

[assembly: ExportRenderer(typeof(MobileApp.Ui.Extension.MasterDetailPageFix), typeof(MobileApp.Droid.Control.MasterDetailPageFixRenderer))]

namespace MobileApp.Droid.Control
{
    public class MasterDetailPageFixRenderer : MasterDetailPageRenderer
    {
        /// <summary>
        /// Makes sure the first unlock happens only once per renderer.
        /// </summary>
        bool pageFixed;
        MobileApp.Ui.Extension.MasterDetailPageFix masterDetailPage;

        /// <summary>
        /// MasterDetailPageFixRenderer
        /// </summary>
        public MasterDetailPageFixRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(VisualElement oldElement, VisualElement newElement)
        {
            base.OnElementChanged(oldElement, newElement);

            // We instanciate the assignement here to prevent double instanciation
            // on MasterDetailPage Dispose.
            if (oldElement != null)
            {
                // With the reference cleared, a later UpdateIsSwipeOpenEnabled call unlocks the
                // drawer instead of reading a detached page.
                oldElement.PropertyChanged -= OnMasterDetailPagePropertyChanged;
                masterDetailPage = null;
            }

            // Setup runs for the first element and again for any element that replaces it.
            if (oldElement == null || newElement != null)
            {
                if (!pageFixed)
                {
                    pageFixed = true;
                    this.SetDrawerLockMode(AndroidX.DrawerLayout.Widget.DrawerLayout.LockModeUnlocked);
                }

                if (newElement != null)
                {
                    masterDetailPage = (MobileApp.Ui.Extension.MasterDetailPageFix)newElement;
                    // Removing before adding stops the handler from being attached twice when the
                    // same page is set again.
                    masterDetailPage.PropertyChanged -= OnMasterDetailPagePropertyChanged;
                    masterDetailPage.PropertyChanged += OnMasterDetailPagePropertyChanged;
                    // Applies the new page's gesture setting right away instead of waiting for a
                    // change event.
                    UpdateIsSwipeOpenEnabled();
                }
            }
        }

        private void OnMasterDetailPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == MobileApp.Ui.Extension.MasterDetailPageFix.IsGestureEnabledInternProperty.PropertyName)
            {
                UpdateIsSwipeOpenEnabled();
            }
        }

        private void UpdateIsSwipeOpenEnabled()
        {
            // The drawer is locked closed only when a page is attached and its gestures are
            // disabled. In every other case it is unlocked.
            if (masterDetailPage != null && !masterDetailPage.IsGestureEnabledIntern)
                this.SetDrawerLockMode(AndroidX.DrawerLayout.Widget.DrawerLayout.LockModeLockedClosed);
            else
                this.SetDrawerLockMode(AndroidX.DrawerLayout.Widget.DrawerLayout.LockModeUnlocked);
        }
    }
}
