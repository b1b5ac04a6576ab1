/*
 * Image utilities built on SkiaSharp. ResizePicture decodes the bytes once and computes a single
 * scale factor from the tighter of the width and height limits. It draws the original into a
 * smaller bitmap through a scaling matrix, then encodes as PNG or JPEG, lowering quality between
 * passes until the size in kilobytes fits.
 */
using MobileApp.Common.Enums;
using System;
using System.IO;
using System.Linq;
using SkiaSharp;

namespace MobileApp.Ui.Helper
{
    public static class PictureHelper
    {
        /// <summary>
        /// Builds a new paint on every read, so each caller owns the instance and should dispose
        /// it, as ResizePicture does with using.
        /// </summary>
        public static SKPaint SKPaintDefault =>
            new SKPaint { IsDither = true, IsAntialias = true };

        /// <summary>
        /// Scales the image down to fit within maxWidth x maxHeight, never up, keeping the aspect
        /// ratio, then re-encodes. A value of 0 or less disables that limit; for maxKb it skips
        /// the size loop. The bitmap is decoded straight away, so data must be a readable image.
        /// </summary>
        public static byte[] ResizePicture(byte[] data, int maxWidth, int maxHeight, int maxKb, PictureFormat pictureFormat)
        {
            if (maxWidth <= 0 && maxHeight <= 0 && maxKb <= 0)
                return data;

            SKBitmap originalBitmap = SKBitmap.Decode(data);

            // Example: a 4000 x 3000 image with limits 1000 x 1000 gives 0.25 for width and 0.333
            // for height. The smaller factor, 0.25, wins, and the result is 1000 x 750.
            float coeff = 1.0f;
            if (maxWidth > 0)
            {
                var widthCoeff = (float)maxWidth / (float)originalBitmap.Width;
                if (widthCoeff < coeff)
                    coeff = widthCoeff;
            }

            if (maxHeight > 0)
            {
                var heightCoeff = (float)maxHeight / (float)originalBitmap.Height;
                if (heightCoeff < coeff)
                    coeff = heightCoeff;
            }
            SKBitmap bitmap = originalBitmap;

            if (coeff < 1.0f)
            {
                bitmap = new SKBitmap((int)Math.Round(originalBitmap.Width * coeff),
                    (int)Math.Round(originalBitmap.Height * coeff));
                using (SKCanvas canvas = new SKCanvas(bitmap))
                using (var paint = SKPaintDefault)
                {
                    canvas.SetMatrix(SKMatrix.CreateScale(coeff, coeff));
                    canvas.DrawBitmap(originalBitmap, 0, 0, paint);
                    canvas.ResetMatrix();
                    canvas.Flush();
                }
            }

            var qualityStep = 10;
            var quality = 100;
            byte[] byteArray;
            // Encodes at least once. With a size limit, the loop stops when the result fits or
            // quality has dropped to 10 or below, so the returned bytes can still exceed maxKb.
            do
            {
                using (MemoryStream memoryStream = new MemoryStream())
                using (SKManagedWStream wstream = new SKManagedWStream(memoryStream))
                {
                    bitmap.Encode(wstream, pictureFormat == PictureFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality);
                    byteArray = memoryStream.ToArray();
                    if (maxKb > 0)
                    {
                        // Sizes are counted in whole kilobytes by integer division, so 205,000
                        // bytes counts as 200 KB and meets maxKb 200. The quality step shrinks as
                        // the size nears the limit: 8 points when over twice the limit, 5 when
                        // over 1.2 times, otherwise 3 (10 / 3 in integer math).
                        if ((float)(byteArray.Length / 1024) / (float)maxKb > 2)
                            quality -= 8;
                        else if ((float)(byteArray.Length / 1024) / (float)maxKb > 1.2)
                            quality -= qualityStep / 2;
                        else
                            quality -= qualityStep / 3;
                    }
                }
            } while (maxKb > 0 && byteArray.Length / 1024 > maxKb && quality > qualityStep); //continue while result bigger than maxKb and quality not too low

            // The scaled bitmap is freed only when it is a separate copy; the decoded original is
            // always freed.
            if (originalBitmap != bitmap)
                bitmap.Dispose();
            originalBitmap.Dispose();

            return byteArray;
        }
    }
}
