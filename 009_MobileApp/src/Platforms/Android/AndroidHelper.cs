namespace MobileApp.Platforms.Android;

using MobileApp.Logic;
using MobileApp.Platforms.Android.Hooks;

/// <summary>
/// Helper
/// </summary>
public static class AndroidHelper
{
    /// <summary>
    /// SupportedOSPlatformGuard lets the platform analyzer treat a true result as proof of Android,
    /// so callers need no CA1416 suppression of their own.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatformGuard("Android")]
    internal static bool IsAndroidSdkOver(int version)
    {
        // intern variante mit supressz :-(
#pragma warning disable CA1416
        return global::Android.OS.Build.VERSION.SdkInt >= (global::Android.OS.BuildVersionCodes)version;
#pragma warning restore CA1416
    }

    /// <summary>
    /// Same guard as IsAndroidSdkOver, but true only when the running SDK is strictly lower than
    /// the given level.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatformGuard("Android")]
    internal static bool IsAndroidSdkBelow(int version)
    {
        // intern variante mit supressz :-(
#pragma warning disable CA1416
        return global::Android.OS.Build.VERSION.SdkInt < (global::Android.OS.BuildVersionCodes)version;
#pragma warning restore CA1416
    }

    /// <summary>
    /// Get Pixels from dp
    /// </summary>
    /// <param name="densityIndependantValue">Value in dp</param>
    /// <returns>Value in pixels</returns>
    public static int GetPixelsFromDp(float densityIndependantValue)
    {
        // Uses the density stored by MainActivity.OnPostCreate. For example, 12 dp at density
        // 2.625 is 31.5, which Convert.ToInt32 rounds to even, giving 32.
        var pxValue = Convert.ToInt32(densityIndependantValue * DeviceHook.DensityIntern);
        return pxValue;
    }

    /// <summary>
    /// Reduce bitmap
    /// </summary>
    /// <param name="image">Bitmap image to reduce</param>
    /// <param name="maxWidth">Max width</param>
    /// <param name="maxHeight">Max height</param>
    /// <returns>Reduced bitmap to maximal max width and height</returns>
    public static global::Android.Graphics.Bitmap? ReduceBitmap(global::Android.Graphics.Bitmap image, int maxWidth, int maxHeight)
    {
        var width = image.Width;
        var height = image.Height;

        // If both sides are strictly below the limits, the same instance is returned rather than a
        // new bitmap. A side equal to its limit still goes through scaling.
        if ((width < maxWidth) && (height < maxHeight))
        {
            return image;
        }

        var ratio = (float) width / height;

        // The longer side is pinned to its limit and the other side follows the ratio. For
        // example, 4000x3000 with a 1024 limit gives ratio 1.333 and 1024x768. Square and portrait
        // images pin the height.
        if (ratio > 1)
        {
            width = maxWidth;
            height = (int) (width / ratio);
        }
        else
        {
            height = maxHeight;
            width = (int) (height * ratio);
        }

        var result = global::Android.Graphics.Bitmap.CreateScaledBitmap(image, width, height, true);

        return result;
    }

    /// <summary>
    /// Convert Microsoft.Maui.Graphics.Color to Android.Graphics.Color
    /// </summary>
    /// <param name="color"></param>
    /// <returns>Android.Graphics.Color</returns>
    public static global::Android.Graphics.Color ConvertToAndroidColor(Microsoft.Maui.Graphics.Color color)
    {
        // MAUI channels run from 0 to 1 and Android expects 0 to 255. The cast truncates, so 0.5
        // becomes 127.
        var result = new global::Android.Graphics.Color(
            (int) (255 * color.Red),
            (int) (255 * color.Green),
            (int) (255 * color.Blue),
            (int) (255 * color.Alpha));
        return result;
    }

    /// <summary>
    /// Check font
    /// </summary>
    /// <param name="font">Font file name</param>
    /// <returns>Font found</returns>
    public static bool CheckFont(string font)
    {
        // Only the root of the assets folder is listed, and the match is an exact, case-sensitive
        // file name. Fonts in subfolders are not found.
        var assetList = global::Android.App.Application.Context.Assets?.List(string.Empty);
        if (assetList != null)
        {
            foreach (var asset in assetList)
            {
                if (font == asset)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Read file to buffer - C# can't
    /// </summary>
    /// <param name="file"></param>
    /// <returns>File contents</returns>
    public static byte[]? FileBytes(Java.IO.File? file)
    {
        // Null throws, even though the parameter is nullable. Only a missing file or an IO error
        // returns null.
        ArgumentNullException.ThrowIfNull(file, nameof(file));
        var result = new byte[file.Length()];
        try
        {
            using var fileInputStream = new System.IO.FileStream(file.ToString() !, System.IO.FileMode.Open);
            using var inBuffer = new Java.IO.BufferedInputStream(fileInputStream);
            _ = inBuffer.Read(result, 0, result.Length);
        }
        catch (System.IO.FileNotFoundException)
        {
            result = null;
        }
        catch (System.IO.IOException)
        {
            result = null;
        }

        return result;
    }

    /// <summary>
    /// Reduced picture
    /// </summary>
    /// <param name="filePath">Path file</param>
    /// <param name="maxWidth">Max width</param>
    /// <param name="maxHeight">Max height</param>
    public static void ReducePictureFile(string filePath, int maxWidth, int maxHeight)
    {
        // Two-pass decode. With InJustDecodeBounds set, the first pass reads only the dimensions
        // and returns no bitmap.
        using var options = new global::Android.Graphics.BitmapFactory.Options();
        options.InJustDecodeBounds = true;
        var pic = global::Android.Graphics.BitmapFactory.DecodeFile(filePath, options);

        // Ceiling of each side divided by its limit. For example, a 4000x3000 file with 1000x1000
        // limits gives 3 and 4, so the sample size is 4 and the result is 1000x750. The decoder
        // rounds the sample size down to a power of two, so it is rounded up to one first.
        var photoW = (int) Math.Ceiling(options.OutHeight / (float) maxHeight);
        var photoH = (int) Math.Ceiling(options.OutWidth / (float) maxWidth);

        // Only downsamples. If both factors are 1 or less, the default sample size is kept.
        if ((photoW > 1) || (photoH > 1))
        {
            if (photoW > photoH)
            {
                options.InSampleSize = photoW;
            }
            else
            {
                options.InSampleSize = photoH;
            }

            var sampleSize = 1;
            while (sampleSize < options.InSampleSize)
            {
                sampleSize *= 2;
            }

            options.InSampleSize = sampleSize;
        }

        options.InJustDecodeBounds = false;
        pic = global::Android.Graphics.BitmapFactory.DecodeFile(filePath, options);
        if (pic == null)
        {
            return;
        }

        FileStream? fs = null;
        try
        {
            // The original file is overwritten in place as JPEG at quality 100, whatever its
            // format was before, once the picture is compressed. Any failure is ignored.
            using var buffer = new MemoryStream();
            if (!pic !.Compress(global::Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, buffer))
            {
                return;
            }

            fs = new FileStream(filePath, FileMode.Create);
            buffer.WriteTo(fs);
        }
        catch (Exception)
        {
            // ignore
        }
        finally
        {
            try
            {
                fs?.Close();
            }
            catch (System.IO.IOException)
            {
                // ignore
            }
        }
    }

    /// <summary>
    /// Get bitmap - get from folder or url
    /// </summary>
    /// <param name="fileName">File name to get, or null and use url</param>
    /// <param name="url">Url to get or null</param>
    /// <returns>Bitmap</returns>
    public static global::Android.Graphics.Bitmap? GetBitmapFromUrl(string? fileName, string url)
    {
        global::Android.Graphics.Bitmap? bitmap = null;

        // The download is tried first. The cached local picture is used only when no network is
        // available or no bitmap was decoded.
        if (IsNetworkConnected())
        {
            var client = LogicHelper.DefaultHttpClient();
            try
            {
                // Blocks the calling thread until the response and its body arrive.
                using var httpResponse = client.GetAsync(url).Result;
                if (httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var fileByteArray = httpResponse.Content.ReadAsByteArrayAsync().Result;
                    if ((fileByteArray != null) && (fileByteArray.Length != 0))
                    {
                        bitmap = global::Android.Graphics.BitmapFactory.DecodeByteArray(fileByteArray, 0, fileByteArray.Length);
                    }
                }
            }
            catch (Exception)
            {
                // ignore
            }
            finally
            {
                // The client is handed back through LogicHelper on every path, including failures.
                LogicHelper.DisposeDefaultHttpClient(client);
            }
        }

        if ((bitmap == null) && (String.IsNullOrEmpty(fileName) == false))
        {
            var fs = new Hooks.FileSystemHook();
            // The same medias/pictures folder that MainActivity.OnPostCreate creates at startup.
            var path = Path.Combine(fs.LocalBaseFolder("medias"), "pictures");
            if (fs.Exists(path, fileName) == true)
            {
                bitmap = global::Android.Graphics.BitmapFactory.DecodeFile(Path.Combine(path, fileName));
            }
        }

        return bitmap;
    }

    /// <summary>
    /// Network connected
    /// </summary>
    /// <returns>Network available</returns>
    public static bool IsNetworkConnected()
    {
        // Depends on MainActivity.Instance, so it is valid only after OnPostCreate has assigned
        // it.
        var connectivityManager = (global::Android.Net.ConnectivityManager)MainActivity.Instance.GetSystemService(global::Android.Content.Context.ConnectivityService) !;
        // From Q onwards, any active network counts as connected. Whether it actually reaches the
        // internet is not checked.
        if (IsAndroidSdkOver((int) global::Android.OS.BuildVersionCodes.Q))
        {
            var network = connectivityManager.ActiveNetwork;
            if (network == null)
            {
                return false;
            }

            return true;
        }

        var activeNetInfo = connectivityManager.ActiveNetworkInfo;
        if (activeNetInfo == null)
        {
            return false;
        }

        // not connected or connecting
        return activeNetInfo.IsConnected;
    }
}
