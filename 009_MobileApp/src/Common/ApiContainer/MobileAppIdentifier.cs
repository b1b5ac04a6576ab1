/*
 * Identifies an application by id, name, version, default web page and picture, and adds two
 * values for showing it in a list.
 */
namespace MobileApp.Common.ApiContainer
{
    using System;
    using MobileApp.Logic;
    using MobileApp.Logic.Service;
    using Xamarin.Forms;

    public class MobileAppIdentifier
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Returns Name unchanged.
        /// </summary>
        public string NameForList
        {
            get
            {
                return this.Name;
            }
        }

        public double Version { get; set; }

        public string DefaultWebPage { get; set; }

        public string Picture { get; set; }

        /// <summary>
        /// Builds a new cached UriImageSource on every read, or returns null when Picture is null
        /// or empty. The crop width and height both come from the current list row height, so the
        /// picture is requested as a square; with a row height of 60 it asks for 60 by 60. Because
        /// it reads LogicState.CurrentDataContent, that state has to be set before the getter is
        /// called.
        /// </summary>
        public ImageSource PictureForList
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Picture))
                {
                    return new UriImageSource
                               {
                                   CachingEnabled = true,
                                   CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan,
                                   Uri = new Uri(ExternalApi.PictureAbsolutePathCropWidthHeight(this.Picture, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.List.RowHeightPlatform, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.List.RowHeightPlatform))
                               };
                }

                return null;
            }
        }
    }
}
