/*
 * Picture utilities built on SkiaSharp and MAUI. ResizePicture decodes bytes, shrinks them to fit
 * optional width and height bounds, then re-encodes at falling quality until an optional size cap
 * is met. RotatePicture hands the work to the platform image hook. The SafeUriImageSourceForSvg
 * overloads choose an SvgUriImageSource for paths ending in .svg and a cached UriImageSource
 * otherwise.
 */
using MobileApp.Common.Enums;
using MobileApp.Logic.Helpers;
using MobileApp.PlatformsHooks;
using MobileApp.Ui.Helpers;
using SkiaSharp;
using SkiaSharp.Extended.Svg;

namespace MobileApp.Logic.Helpers;

public static class PictureHelper
{
    /// <summary>
    /// Paint default style for picture rendering
    /// </summary>
    public static SKPaint SKPaintDefault => new SKPaint { FilterQuality = SKFilterQuality.High, IsAntialias = true, IsDither = true };

    /// <summary>
    /// Resize a picture to a maximum size
    /// </summary>
    /// <param name="data">Picture content</param>
    /// <param name="maxWidth">Maximum width after resize</param>
    /// <param name="maxHeight">Maximum height after resize</param>
    /// <param name="maxKb">Maximum kilobytes file size after resize</param>
    public static byte[] ResizePicture(byte[] data, int maxWidth, int maxHeight, int maxKb, PictureFormat pictureFormat)
    {
        // With no positive limit the input is returned unchanged and undecoded; any single
        // positive limit forces a decode and re-encode.
        if (maxWidth <= 0 && maxHeight <= 0 && maxKb <= 0)
        {
            return data;
        }

        SKBitmap currentBitmap = SKBitmap.Decode(data);
        // The scale starts at 1 and each positive bound can only lower it, so pictures are never
        // enlarged. Example: 4000x3000 with both bounds at 1000 gives 0.25 and 0.333; the smaller,
        // 0.25, wins, producing 1000x750.
        float scale = 1;

        if (maxWidth > 0)
        {
            float newScale = (float)maxWidth / currentBitmap.Width;

            if (newScale < scale)
            {
                scale = newScale;
            }
        }

        if (maxHeight > 0)
        {
            float newScale = (float)maxHeight / currentBitmap.Height;

            if (newScale < scale)
            {
                scale = newScale;
            }
        }

        SKBitmap newBitmap = currentBitmap;
        // At scale 1 the decoded bitmap is encoded directly; only a smaller scale allocates and
        // draws into a new bitmap.
        if (scale < 1)
        {
            newBitmap = new SKBitmap((int)Math.Round(currentBitmap.Width * scale), (int)Math.Round(currentBitmap.Height * scale), false);

            using (SKCanvas canvas = new SKCanvas(newBitmap))
            using (SKPaint paint = SKPaintDefault)
            {
                canvas.SetMatrix(SKMatrix.CreateScale(scale, scale));
                canvas.DrawBitmap(currentBitmap, 0, 0, paint);
                canvas.ResetMatrix();
                canvas.Flush();
            }
        }

        // Each pass encodes at the current quality, then lowers it, so the returned bytes come
        // from the last encode. Example with maxKb 200: 500 KB gives ratio 2.5 and quality 92,
        // then 300 KB gives 1.5 and 87, then 190 KB ends the loop.
        var quality = 100;
        byte[] adaptedData;
        do
        {
            using var stream = new MemoryStream();
            using var wStream = new SKManagedWStream(stream);

            newBitmap.Encode(wStream, pictureFormat == PictureFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, quality);
            adaptedData = stream.ToArray();

            // A maxKb of zero or less means a single encode at quality 100.
            if(maxKb > 0)
            {
                // Kilobytes are counted by integer division before the float cast, so 2047 bytes
                // counts as 1 KB; the loop condition truncates the same way.
                if (((float)(adaptedData.Length / 1024)) / maxKb > 2)
                {
                    quality -= 8;
                }
                else if (((float)(adaptedData.Length / 1024)) / maxKb > 1.2)
                {
                    quality -= 5;
                }
                else
                {
                    quality -= 3;
                }
            }
        }
        while (maxKb > 0 && ((adaptedData.Length / 1024) > maxKb && quality > 10));

        // The resized bitmap is disposed only when it differs from the decoded one, which avoids
        // disposing the same bitmap twice.
        if (currentBitmap != newBitmap)
        {
            newBitmap.Dispose();
        }

        currentBitmap.Dispose();

        return adaptedData;
    }

    /// <summary>
    /// Rotate a picture to a specific angle
    /// </summary>
    /// <param name="content">Picture content</param>
    /// <param name="rotation">Angle to rotate</param>
    /// <param name="quality">Picture quality</param>
    /// <returns>Picture rotated content</returns>
    public static byte[] RotatePicture(byte[] content, int rotation, int quality)
    {
        // Resolves IImageHook through DependencyService and always requests JPEG output.
        return Microsoft.Maui.Controls.DependencyService.Get<IImageHook>().Rotate(content, rotation, Microsoft.Maui.Graphics.ImageFormat.Jpeg, quality);
    }

    public static Microsoft.Maui.Controls.ImageSource SafeUriImageSourceForSvg(string pictureRelativePath,int width, int height, float forceDensity = -1)
    {
        // The .svg test ignores case; null or non-SVG paths take the cached UriImageSource branch.
        if (pictureRelativePath != null && pictureRelativePath.ToUpperInvariant().EndsWith(".SVG", StringComparison.OrdinalIgnoreCase))
        {
            string uri = pictureRelativePath;
            // Paths not starting with http are treated as relative and prefixed with a fixed base
            // address.
            if(uri.StartsWith("http") == false)
            {
                uri = "https://app.example/" + pictureRelativePath;
            }
            return new SvgUriImageSource(uri);
        }

        return new Microsoft.Maui.Controls.UriImageSource
        {
            CachingEnabled = true,
            CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan,
            Uri = new Uri(Services.ExternalApi.PictureAbsolutePathCropWidthHeight(pictureRelativePath, width, height, -1))
        };
    }

    /// <summary>
    /// Same choice for an already absolute URI, with no prefixing; a null argument reaches new Uri,
    /// which throws ArgumentNullException.
    /// </summary>
    public static Microsoft.Maui.Controls.ImageSource SafeUriImageSourceForSvg(string pictureFullUri)
    {
        if (pictureFullUri != null && pictureFullUri.ToUpperInvariant().EndsWith(".SVG", StringComparison.OrdinalIgnoreCase))
        {
            return new SvgUriImageSource(pictureFullUri);
        }

        return new Microsoft.Maui.Controls.UriImageSource
        {
            CachingEnabled = true,
            CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan,
            Uri = new Uri(pictureFullUri)
        };
    }
}
