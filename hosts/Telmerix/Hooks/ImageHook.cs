/*
 * Wraps SkiaSharp. Each public method decodes the incoming bytes into a bitmap, builds a
 * transformed bitmap and hands it to Encode. Encode writes PNG for Png and JPEG for any other
 * format, at the given quality. Every bitmap and encoded buffer is disposed by a using block, so
 * only the returned byte array outlives a call.
 */
using System;
using MobileApp.Logic.Platform.Hook;
using SkiaSharp;

namespace Telmerix.Hooks
{
    /// <summary>
    /// IImageHook with SkiaSharp: rotate, crop, resize (a size of -1 or 0 follows the other side's
    /// ratio) and re-encode pictures.
    /// </summary>
    public class ImageHook : IImageHook
    {
        public byte[] Rotate(byte[] imageContent, float degree, ImageFormat imageFormat, int quality = 100)
        {
            using (var source = SKBitmap.Decode(imageContent))
            {
                // A quarter turn swaps width and height: a 400×300 picture turned by 90 or -270
                // gives a 300×400 target. Math.Abs is needed because C# % keeps the sign, so -270
                // % 180 is -90. Any other angle keeps the source size.
                bool quarter = Math.Abs(degree % 180) == 90;
                using (var target = new SKBitmap(quarter ? source.Height : source.Width, quarter ? source.Width : source.Height))
                using (var canvas = new SKCanvas(target))
                {
                    // The origin moves to the target's centre, the canvas turns, and the source is
                    // drawn centred on that point. The picture therefore turns about its middle
                    // and lands centred in the swapped frame.
                    canvas.Translate(target.Width / 2f, target.Height / 2f);
                    canvas.RotateDegrees(degree);
                    canvas.DrawBitmap(source, -source.Width / 2f, -source.Height / 2f);
                    return Encode(target, imageFormat, quality);
                }
            }
        }

        public byte[] Crop(byte[] imageContent, int x, int y, int width, int height, ImageFormat imageFormat, int quality = 100)
        {
            using (var source = SKBitmap.Decode(imageContent))
            using (var target = new SKBitmap(width, height))
            {
                // The rectangle is given as left, top, right, bottom, hence x + width and y +
                // height.
                source.ExtractSubset(target, new SKRectI(x, y, x + width, y + height));
                return Encode(target, imageFormat, quality);
            }
        }

        public byte[] Resize(byte[] imageContent, int width, int height, ImageFormat imageFormat, int quality = 100)
        {
            using (var source = SKBitmap.Decode(imageContent))
            {
                // Both sides zero or negative means no resize, only re-encoding.
                if (width <= 0 && height <= 0)
                {
                    return Encode(source, imageFormat, quality);
                }

                // A missing side follows the other side's ratio. Example: an 800×600 picture with
                // width 0 and height 300 gets width round(800 × 300 / 600) = 400.
                if (width <= 0)
                {
                    width = (int)Math.Round(source.Width * (double)height / source.Height);
                }
                else if (height <= 0)
                {
                    height = (int)Math.Round(source.Height * (double)width / source.Width);
                }

                // The scaled copy is sampled with linear filtering.
                using (var target = source.Resize(new SKImageInfo(width, height), new SKSamplingOptions(SKFilterMode.Linear)))
                {
                    return Encode(target, imageFormat, quality);
                }
            }
        }

        public byte[] ToJpeg(byte[] imageContent, int quality = 100) => Convert(imageContent, ImageFormat.Jpeg, quality);

        public byte[] ToPng(byte[] imageContent, int quality = 100) => Convert(imageContent, ImageFormat.Png, quality);

        /// <summary>
        /// Shared by ToJpeg and ToPng: the picture is decoded and re-encoded without any other
        /// change.
        /// </summary>
        private static byte[] Convert(byte[] imageContent, ImageFormat imageFormat, int quality)
        {
            using (var source = SKBitmap.Decode(imageContent))
            {
                return Encode(source, imageFormat, quality);
            }
        }

        private static byte[] Encode(SKBitmap bitmap, ImageFormat imageFormat, int quality)
        {
            // Quality matters for JPEG; PNG is lossless.
            using (var data = bitmap.Encode(imageFormat == ImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality))
            {
                return data.ToArray();
            }
        }
    }
}
