/*
 * Carries the news page style from JSON, including a banner and an image mask. ImageMaskSource
 * points the mask at a stored local file when the app is not always online and the file exists.
 * Otherwise it points the mask at a cached download.
 */
using System;
using MobileApp.DataObjects.Enums;
using Newtonsoft.Json;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using Xamarin.Forms;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleNews
    {
        [JsonProperty("news_bp")]
        public string BannerPath { get; set; }
        
        /// <summary>
        /// A raw double; this class applies no platform conversion to it.
        /// </summary>
        [JsonProperty("news_bh")]
        public double BannerHeight { get; set; }

        [JsonProperty("news_bbgc")] 
        public string BannerBackgroundColor { get; set; }

        [JsonProperty("news_bfw")]
        public bool BannerIsFullWidth { get; set; }
        
        [JsonProperty("news_bfz")]
        public bool BannerFillZone { get; set; }
        
        [JsonProperty("news_im")]
        public string ImageMask { get; set; }

        /// <summary>
        /// A null or empty ImageMask gives null. Each read repeats the file check and builds a new
        /// ImageSource.
        /// </summary>
        [JsonIgnore]
        public ImageSource ImageMaskSource
        {
            get
            {
                if (!string.IsNullOrEmpty(ImageMask))
                {
                    if (!LogicState.AlwaysOnline)
                    {
                        var fileSystemBuilder = DependencyService.Get<IFileSystemHook>();
                        // Takes the text after the last "/", so "a/b/mask.png" gives "mask.png";
                        // with no slash, -1 + 1 = 0 keeps the whole string.
                        var fileName = ImageMask.Substring(ImageMask.LastIndexOf("/", StringComparison.Ordinal) + 1);
                        var filePath = fileSystemBuilder.LocalBaseFolder(System.IO.Path.Combine("medias", "pictures"));
                        filePath = System.IO.Path.Combine(filePath, fileName);
                        if (fileSystemBuilder.Exists(System.IO.Path.Combine("medias", "pictures"), fileName))
                        {
                            return ImageSource.FromFile(filePath);
                        }
                    }

                    // Reached when the app is always online or when no local copy exists.
                    Logger.LogInfo("Download " + ImageMask);
                    // Cached for LogicConstants.ImageCacheForPictureTimeSpan; the three -1
                    // arguments go to ExternalApi.PictureAbsolutePathCropWidthHeight as they
                    // stand.
                    return new UriImageSource
                    {
                        CachingEnabled = true,
                        CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan,
                        Uri = new Uri(ExternalApi.PictureAbsolutePathCropWidthHeight(ImageMask, -1, -1, -1)),
                    };
                }

                return null;
            }
        }

        [JsonProperty("news_nt")]
        public DesignStyleNewTemplateType NewTemplate { get; set; }
    }
}
