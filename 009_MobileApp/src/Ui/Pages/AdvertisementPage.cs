/*
 * Shows one image from an advertisement element's children, rotating through them across page
 * creations. The constructor reads the last shown index from Settings, advances and saves it, then
 * hands the chosen image, the element's display time, its close permission and the closing
 * callback to a single FullImagePage child.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Logic;
using System;
using Xamarin.Forms;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// Ads app page.
    /// </summary>
    public class AdvertisementPage : AdsPage
    {
        #region Private members

        int adsWaitingTime;

        int imageIndex;
        int imagesLength;

        bool canUserClose;

        DataContentPageElement advertisementElement;

        DesignStylePage designStyleApp;
        DesignStylePage designStyleElement; 
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileApp.Ui.Pages.AdvertisementPage"/> class.
        /// </summary>
        public AdvertisementPage(DataContentPageElement advertisementElement, Action advertisementClosing) : base(advertisementElement.DesignStylePageSafe())
        {
            this.advertisementElement = advertisementElement;
            this.designStyleElement = this.advertisementElement.DesignStylePageSafe();
            designStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            var imagesElement = this.advertisementElement.Childs;

            adsWaitingTime = this.advertisementElement.DisplayTime;
            canUserClose = this.advertisementElement.CanUserClose;

            // The stored index is advanced before it is used, so each new page shows the image
            // after the previous one; for example, stored 2 with 3 images gives (2 + 1) % 3 = 0.
            imageIndex = Settings.LastAdvertisementImageIndex;
            imagesLength = imagesElement.Length;

            BackgroundColor = Color.Black;
            NavigationPage.SetHasNavigationBar(this, false);
            // Must run after imagesLength is assigned, because the modulo divides by it; an empty
            // Childs array makes the modulo throw DivideByZeroException.
            ChangeImageIndex();

            FullImagePage pageContent = new FullImagePage(designStyleApp, designStyleElement, this.advertisementElement, imagesElement[imageIndex], adsWaitingTime, canUserClose, advertisementClosing);
            Children.Add(pageContent);
        }

        #endregion

        #region Private methods

        private void ChangeImageIndex()
        {
            imageIndex = (imageIndex + 1) % imagesLength;
            Settings.LastAdvertisementImageIndex = imageIndex;
        }

        #endregion
    }
}
