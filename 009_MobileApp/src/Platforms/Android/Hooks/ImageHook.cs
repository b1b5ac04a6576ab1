/*
 * Rotates, crops, resizes or re-encodes image bytes on Android and holds no state. Each method
 * decodes the bytes into a Bitmap, builds a transformed bitmap, compresses it into a memory stream
 * and then recycles and disposes the bitmaps it created. Any format other than Png is written as
 * JPEG.
 */
using Android.Graphics;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using MobileApp.PlatformsHooks;
using ImageFormat = Microsoft.Maui.Graphics.ImageFormat;
using Object = Java.Lang.Object;

namespace MobileApp.Platforms.Android.Hooks;

/// <summary>
/// Hook for image operations.
/// </summary>
public class ImageHook : IImageHook
{
    public byte[] Rotate(byte[] imageContent, float degree, ImageFormat imageFormat, int quality = 100)
    {
        var original = BitmapFactory.DecodeByteArray(imageContent, 0, imageContent.Length);
        var matrix = new Matrix();
        // The bitmap built with this matrix takes the rotated bounds, so rotating a 400x300 image
        // by 90 degrees gives 300x400; the true argument turns on filtering.
        matrix.PostRotate(degree);

        var imgResized = Bitmap.CreateBitmap(original, 0, 0, original.Width, original.Height, matrix, true);

        byte[] data;
        using (var outStream = new MemoryStream())
        {
            // Quality runs from 0 to 100 for JPEG; for PNG Android ignores it.
            imgResized.Compress(imageFormat == ImageFormat.Png ? Bitmap.CompressFormat.Png : Bitmap.CompressFormat.Jpeg, quality, outStream); // quality is 0-100
            data = outStream.ToArray();
        }
        // Recycle frees the pixel memory at once; errors here are swallowed so the encoded data is
        // still returned.
        if (original != null)
        {
            try
            {
                original.Recycle();
                original.Dispose();
            }
            catch { }
        }
        if (imgResized != null)
        {
            try
            {
                imgResized.Recycle();
                imgResized.Dispose();
            }
            catch { }
        }
        return data;
    }

    public byte[] Crop(byte[] imageContent, int x, int y, int width, int height, ImageFormat imageFormat, int quality = 100)
    {
        var bitmap = BitmapFactory.DecodeByteArray(imageContent, 0, imageContent.Length);
        // The rectangle is in source pixels, starting at x, y.
        var imgCropped = Bitmap.CreateBitmap(bitmap, x, y, width, height);

        byte[] data;
        using (var outStream = new MemoryStream())
        {
            imgCropped.Compress(imageFormat == ImageFormat.Png ? Bitmap.CompressFormat.Png : Bitmap.CompressFormat.Jpeg, quality, outStream); // quality is 0-100
            data = outStream.ToArray();
        }
        if (bitmap != null)
        {
            try
            {
                bitmap.Recycle();
                bitmap.Dispose();
            }
            catch { }
        }
        if (imgCropped != null)
        {
            try
            {
                imgCropped.Recycle();
                imgCropped.Dispose();
            }
            catch { }
        }
        return data;
    }

    public byte[] Resize(byte[] imageContent, int width, int height, ImageFormat imageFormat, int quality = 100)
    {
        var bitmap = BitmapFactory.DecodeByteArray(imageContent, 0, imageContent.Length);
        // With neither size given, the input bytes are returned unchanged.
        if (width <= 0 && height <= 0)
        {
            return imageContent;
        }
        int w;
        int h;

        // Only the height is given, so the width keeps the aspect ratio: for an 800x600 source and
        // height 300, w = (int)(300 * 800 / 600) = 400.
        if (width <= 0)
        {
            h = height;
            w = (int)(height * ((double)bitmap.Width / (double)bitmap.Height));
        }
        else if (height <= 0)
        {
            w = width;
            // The mirror case: width 400 on an 800x600 source gives h = 300, with fractions cut
            // off by the int cast.
            h = (int)(width * ((double)bitmap.Height / (double)bitmap.Width));
        }
        else
        {
            // With both sizes given, the aspect ratio is not kept.
            w = width;
            h = height;
        }

        var imgResized = Bitmap.CreateScaledBitmap(bitmap, w, h, true);
        byte[] data;
        using (var outStream = new MemoryStream())
        {
            imgResized.Compress(imageFormat == ImageFormat.Png ? Bitmap.CompressFormat.Png : Bitmap.CompressFormat.Jpeg, quality, outStream); // quality is 0-100
            data = outStream.ToArray();
        }
        if (bitmap != null)
        {
            try
            {
                bitmap.Recycle();
                bitmap.Dispose();
            }
            catch { }
        }
        if (imgResized != null)
        {
            try
            {
                imgResized.Recycle();
                imgResized.Dispose();
            }
            catch { }
        }
        return data;
    }

    public byte[] ToJpeg(byte[] imageContent, int quality = 100)
    {
        var bitmap = BitmapFactory.DecodeByteArray(imageContent, 0, imageContent.Length);

        byte[] data;
        using (var outStream = new MemoryStream())
        {
            // Re-encodes whatever format was decoded; JPEG drops any transparency.
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, outStream); // quality is 0-100
            data = outStream.ToArray();
        }
        if (bitmap != null)
        {
            try
            {
                bitmap.Recycle();
                bitmap.Dispose();
            }
            catch { }
        }
        return data;
    }

    public byte[] ToPng(byte[] imageContent, int quality = 100)
    {
        var bitmap = BitmapFactory.DecodeByteArray(imageContent, 0, imageContent.Length);

        byte[] data;
        using (var outStream = new MemoryStream())
        {
            // PNG is lossless, so quality has no effect.
            bitmap.Compress(Bitmap.CompressFormat.Png, quality, outStream); // quality is 0-100
            data = outStream.ToArray();
        }
        if (bitmap != null)
        {
            try
            {
                bitmap.Recycle();
                bitmap.Dispose();
            }
            catch { }
        }
        return data;
    }
}
