/*
 * Resolves SytaNo gallery pictures by position, reading the page element tagged sytano.images from
 * the current data content.
 */
using System;
using MobileApp.Helpers;
using Xamarin.Forms;
using MobileApp.Ui;
using MobileApp.Common.ApiContainer;
using System.Linq;
using MobileApp.Ui.Helper;
using MobileApp.Logic;
using Diacritics;

namespace MobileApp.Specific.Logic.SytaNo
{
    public static class SytaNoHelper
    {
        /// <summary>
        /// Returns the image of the child at index, or null when the element has no children or the
        /// index falls outside 0 to Count-1.
        /// </summary>
        public static ImageSource GetImageSourceFromPicturePageIndex(int index)
        {
            DataContentPageElement galleryPageElement =
                DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent,
                    "sytano.images", false).Element;

            if (galleryPageElement.Childs != null && index > -1 && galleryPageElement.Childs.Count() > index)
            {
                return GetImageSource(galleryPageElement.Childs[index]?.Image);
            }

            return null;
        }

        /// <summary>
        /// Routes the lookup through UiHelper.GetImageSource, so path handling matches the rest of
        /// the app.
        /// </summary>
        private static ImageSource GetImageSource(string picturePath)
        {
            return UiHelper.GetImageSource(picturePath);
        }
    }
}
