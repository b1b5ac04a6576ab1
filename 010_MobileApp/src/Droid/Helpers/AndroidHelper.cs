using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Graphics;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using Java.IO;
using Microsoft.AppCenter.Crashes;
using MobileApp.Droid.Hook;
using MobileApp.Logic;

namespace MobileApp.Droid.Helpers
{
    /// <summary>
    /// Static class with basic helper methods commonly used in the end-user application.
    /// </summary>
    public static class AndroidHelper
    {
        /// <summary>
        /// Gets or sets the maximal size for pictures uploaded to the cloud.
        /// </summary>
        public const int PictureMaximalSizeForUpload = 1600;

        /// <summary>
        /// Determines whether the current device belongs to the Nexus family.
        /// </summary>
        /// <returns><c>true</c> if the current device is a Nexus device, <c>false</c> otherwise.</returns>
        public static bool IsNexusDevice()
        {
            // Matches any model name containing "nexus" in any letter case, so "Nexus 5X" and
            // "nexus 7" both count.
            return Android.OS.Build.Model.ToLower().Contains("nexus");
        }

        /// <summary>
        /// Returns a number of pixels that is corresponding to a difference of density independent pixels regarding the device resolution.
        /// </summary>
        /// <returns>The number of pixels.</returns>
        /// <param name="densityIndependantValue">Density independant value.</param>
        public static int GetPixelsFromDp(float densityIndependantValue)
        {
            // Rounds to the nearest pixel; with a density of 2.625, 10 dp gives 26.25 and so 26
            // pixels.
            return Convert.ToInt32(densityIndependantValue * DeviceHook.DensityIntern);
        }

        /// <summary>
        /// Test if a specified URL is valid or not.
        /// </summary>
        /// <returns><c>true</c>, if it is valid, <c>false</c> otherwise.</returns>
        /// <param name="urlString">URL to check.</param>
        public static bool IsValidUrl(string urlString)
        {
            return URLUtil.IsValidUrl(urlString);
        }

        /// <summary>
        /// Gets the bitmap from the specified URL.
        /// </summary>
        /// <returns>The bitmap.</returns>
        /// <param name="url">URL.</param>
        /// <param name="fileName">File name of the file to download.</param>
        public static Bitmap GetBitmapFromUrl(string fileName, string url)
        {
            Bitmap result = null;

            // The network is tried first, and the cached file is only read when the download
            // produced no bitmap.
            if (IsNetworkConnected())
            {
                // Blocks the calling thread on .Result until the response arrives or the 20 second
                // timeout expires, so this must not run where blocking matters.
                try
                {
                using (HttpClient client = new HttpClient
                {
                    // Sets timeout to the request at 20 seconds.
                    Timeout = TimeSpan.FromSeconds(20)
                })
                using (HttpResponseMessage response = client.GetAsync(url).Result)
                {
                    // If status code is Ok, downloads the picture.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Gets the picture.
                        var picture = response.Content.ReadAsByteArrayAsync().Result;

                        // If the file is not null and have at least one byte, transform it into a bitmap.
                        if (picture != null && picture.Length > 0)
                        {
                            // DecodeByteArray returns null for bytes that are not a decodable
                            // image, which leaves the cache fallback below to run.
                            result = Android.Graphics.BitmapFactory.DecodeByteArray(picture, 0, picture.Length);
                        }
                    }
                }
                }
                catch (AggregateException)
                {
                }
            }

            // Picture may be in cache.
            if (result == null && !string.IsNullOrEmpty(fileName))
            {
                // Gets the path to the expected file.
                var fileHook = new FileSystemHook();
                // Cached pictures are looked up under the "pictures" subfolder of the "medias"
                // local base folder, by file name only.
                var directoryPath = System.IO.Path.Combine(fileHook.LocalBaseFolder("medias"), "pictures");

                // If file exists in the directory with the pictures.
                if (fileHook.Exists(directoryPath, fileName))
                {
                    result = Android.Graphics.BitmapFactory.DecodeFile(System.IO.Path.Combine(directoryPath, fileName));
                }
            }

            // Null when both the download and the cache lookup yield nothing, or when no file name
            // is given and the download fails.
            return result;
        }

        /// <summary>
        /// Method to check if smartphone has internet access.
        /// </summary>
        /// <returns><c>true</c>, if network is available, <c>false</c> otherwise.</returns>
        public static bool IsNetworkConnected()
        {
            // Depends on MainActivity.Instance being set, so this cannot be called before the main
            // activity exists.
            var connectivityManager = (ConnectivityManager)MainActivity.Instance.GetSystemService(MainActivity.ConnectivityService);
            var activeNetworkInfo = connectivityManager.ActiveNetworkInfo;

            // If no info, it may be a tablet with no for wifi only connection (no SIM slot)
            if (activeNetworkInfo == null)
            {
                return false;
            }

            // A network that is present but still connecting counts as not connected.
            return activeNetworkInfo.IsConnected;
        }

        /// <summary>
        /// Reads the whole file into memory; returns null when the file cannot be opened or read,
        /// and throws for a null file.
        /// </summary>
        public static byte[] FileBytes(Java.IO.File file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            // The buffer is sized from the length at this moment; a file that grows later is cut
            // short, and a single Read call may fill fewer bytes than this.
            var bytesFile = new byte[file.Length()];

            try
            {
                using (FileStream fileInputStream = new FileStream(file.ToString(), FileMode.Open))
                using (BufferedInputStream buffered = new BufferedInputStream(fileInputStream))
                {
                    buffered.Read(bytesFile, 0, bytesFile.Length);
                }
            }
            catch (Java.IO.FileNotFoundException)
            {
                bytesFile = null;
            }
            catch (Java.IO.IOException)
            {
                bytesFile = null;
            }
            catch (System.IO.IOException)
            {
                bytesFile = null;
            }
            catch (UnauthorizedAccessException)
            {
                bytesFile = null;
            }

            return bytesFile;
        }

        /// <summary>
        /// Reduce picture at the specified <paramref name="filePath"/> path to a file with a dimension fitting the <paramref name="maxWidth"/> and <paramref name="maxHeight"/>.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <param name="maxWidth">Max width.</param>
        /// <param name="maxHeight">Max height.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Return correctly managed.")]
        public static void ReducePictureFile(string filePath, int maxWidth, int maxHeight)
        {
            using (var options = new BitmapFactory.Options())
            {
                // First pass reads only the dimensions into OutWidth and OutHeight, without
                // allocating pixels.
                options.InJustDecodeBounds = true;

                BitmapFactory.DecodeFile(filePath, options);

                // Ratios round up, so a 4000x3000 picture with a 1600x1600 limit gives width 3 and
                // height 2, and the larger, 3, is rounded up to the power of two 4.
                int heightRatio = (int)Math.Ceiling(options.OutHeight / (float)maxHeight);
                int widthRatio = (int)Math.Ceiling(options.OutWidth / (float)maxWidth);

                // Pictures already within both limits keep the default sample size and are decoded
                // at full size.
                if (heightRatio > 1 || widthRatio > 1)
                {
                    if (heightRatio > widthRatio)
                    {
                        options.InSampleSize = heightRatio;
                    }
                    else
                    {
                        options.InSampleSize = widthRatio;
                    }

                    int sampleSize = 1;
                    while (sampleSize < options.InSampleSize)
                    {
                        sampleSize *= 2;
                    }

                    options.InSampleSize = sampleSize;
                }

                // Second pass decodes the pixels, downsampled by InSampleSize.
                options.InJustDecodeBounds = false;
                Bitmap bitmap = BitmapFactory.DecodeFile(filePath, options);
                if (bitmap == null)
                {
                    return;
                }

                FileStream output = null;
                try
                {
                    using (var buffer = new MemoryStream())
                    {
                        // Always writes JPEG at quality 100, whatever the original format was.
                        if (!bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, buffer))
                        {
                            return;
                        }

                        // FileMode.Create truncates the source file, so the picture is overwritten in
                        // place by the re-encoded copy.
                        output = new FileStream(filePath, FileMode.Create);
                        buffer.WriteTo(output);
                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    try
                    {
                        if (output != null)
                        {
                            output.Close();
                        }
                    }
                    catch (System.IO.IOException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Reduces the size of a bitmap to a max width and max height while keeping proportions.
        /// </summary>
        /// <param name="image">Image to reduce.</param>
        /// <param name="maxWidth">Maximal width.</param>
        /// <param name="maxHeight">Maximal height.</param>
        /// <returns>Returns the reduced image.</returns>
        public static Bitmap ReduceBitmap(Bitmap image, int maxWidth, int maxHeight)
        {
            int width = image.Width;
            int height = image.Height;

            // If image is under maximal requirements.
            if (width < maxWidth && height < maxHeight)
            {
                return image;
            }

            // Sets the image width/height ratio.
            float factorX = (float)width / (float)height;

            // If width is greater.
            if (factorX > 1)
            {
                // Landscape: with a 1600 limit, 3000x2000 becomes 1600x1066 after truncation.
                width = maxWidth;
                height = (int)(width / factorX);
            }

            // If height is greater.
            else
            {
                // Portrait and square images are sized by height; a square becomes maxHeight by
                // maxHeight.
                height = maxHeight;
                width = (int)(height * factorX);
            }

            return Bitmap.CreateScaledBitmap(image, width, height, true);
        }

        /// <summary>
        /// Converts the color to android color.
        /// </summary>
        /// <returns>The android color.</returns>
        /// <param name="color">Color.</param>
        public static Android.Graphics.Color ConvertToAndroidColor(Xamarin.Forms.Color color)
        {
            // Xamarin.Forms channels run from 0 to 1 and are scaled to 0 to 255, truncating; 0.5
            // gives 127.
            return new Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
        }

        /// <summary>
        /// Checks whether the specified font file is present in the application assets.
        /// </summary>
        /// <returns><c>true</c>, if the font exists, <c>false</c> otherwise.</returns>
        /// <param name="font">Font file name.</param>
        public static bool CheckFont(string font)
        {
            // Lists only the root of the assets folder, so fonts in subfolders are never found.
            var assetNames = Android.App.Application.Context.Assets.List(string.Empty);

            foreach (var assetName in assetNames)
            {
                // Exact, case-sensitive match on the file name, extension included.
                if (font == assetName)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
