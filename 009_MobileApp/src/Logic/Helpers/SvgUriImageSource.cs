/*
 * Image source that downloads an SVG and rasterizes it with SkiaSharp when MAUI asks for its
 * stream. The download runs through GetStreamAsync and DownloadStreamAsync, which create a new
 * HttpClient each time. When the source belongs to an Image, the SVG is sized from the Image's or
 * its parent's size requests, drawn to PNG and assigned to that Image's Source. The stream method
 * itself returns null on every path that completes.
 */
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Ui.Helpers;
using SkiaSharp;
using SkiaSharp.Extended.Svg;

namespace MobileApp.Logic.Helpers
{
    public class SvgUriImageSource : Microsoft.Maui.Controls.ImageSource, IStreamImageSource
    {
        /// <summary>
        /// A null value makes IsEmpty true, and the stream request then returns null without
        /// downloading.
        /// </summary>
        string uri;
        public SvgUriImageSource(string uri)
        {
            this.uri = uri;
            OnSourceChanged();
        }

        public override string ToString() => $"Uri: {uri}";

        public override bool IsEmpty => uri == null;

        async Task<Stream?> IStreamImageSource.GetStreamAsync(CancellationToken userToken)
        {
            if (IsEmpty)
                return null;

            try
            {
                // A failed download or a non-success status yields null here, leaving the image
                // unchanged.
                var stream = await GetStreamAsync(new Uri(uri));
                if (stream == null)
                    return null;

                // Rasterizing happens only when the parent is an Image; otherwise the downloaded
                // stream is not read.
                var parentElement = Parent;
                if (parentElement is Image localImage)
                {
                    // Create an SKSvg object and load the SVG file
                    var svg = new SKSvg();
                    svg.Load(stream);

                    // Get the width and height of the SVG image (Svg definition)
                    int width = (int)Math.Round(svg.Picture.CullRect.Width);
                    int height = (int)Math.Round(svg.Picture.CullRect.Height);


                    // Size comes from the Image's height and width requests when its height
                    // request is positive, else from the parent's requests when that height is
                    // above -1, else from the SVG's cull rectangle.
                    if (localImage.HeightRequest > 0)
                    {
                        height = (int)Math.Round(localImage.HeightRequest);
                        width = (int)Math.Round(localImage.WidthRequest);
                    }
                    else if (localImage.Parent is VisualElement localVisual2 && localVisual2.HeightRequest > -1)
                    {
                        height = (int)Math.Round(localVisual2.HeightRequest);
                        width = (int)Math.Round(localVisual2.WidthRequest);
                    }


                    // Create a new bitmap image keeping the proportions of the SVG image
                    int newWidth;
                    int newHeight;
                    // Keeps the SVG's proportions by fitting the limiting side. Example: a 200x100
                    // SVG (ratio 0.5) into 300x300 (ratio 1) takes this branch and gives 300 wide
                    // by 150 high.
                    if (svg.Picture.CullRect.Height / svg.Picture.CullRect.Width < (float)height / width)
                    {
                        newHeight = (int)Math.Round(svg.Picture.CullRect.Height / svg.Picture.CullRect.Width * width);
                        newWidth = width;
                    }
                    else
                    {
                        newWidth = (int)Math.Round(svg.Picture.CullRect.Width / svg.Picture.CullRect.Height * height);
                        newHeight = height;
                    }

                    // This bitmap only supplies the surface dimensions and is replaced by the
                    // snapshot below.
                    SKBitmap bitmap = new SKBitmap(newWidth, newHeight, false);

                    // Draw SVG Drawing into bitmap

                    // Initialize SKSurface with calculated width and height
                    using (var surface = SKSurface.Create(new SKImageInfo(bitmap.Width, bitmap.Height)))
                    {
                        var canvas = surface.Canvas;
                        canvas.Clear(SKColors.Transparent);
                        var viewBox = svg.ViewBox;

                        // AspectFit and Center scale both axes by the larger viewBox factor; other
                        // aspects stretch each axis separately.
                        if (localImage.Aspect == Aspect.AspectFit || localImage.Aspect == Aspect.Center)
                        {
                             var scaleX = newWidth / viewBox.Width;
                             var scaleY = newHeight / viewBox.Height;
                                  
                            var factor = Math.Max(scaleX, scaleY);
                            canvas.Scale(factor);
                        }
                        else
                        {
                            canvas.Scale(newWidth / viewBox.Width, newHeight / viewBox.Height);
                        }

                        // Render the SkPicture onto the canvas
                        canvas.DrawPicture(svg.Picture);
                        surface.Canvas.Flush();

                        // The snapshot, cropped to the computed size, becomes the bitmap encoded
                        // as PNG at quality 100.
                        bitmap = SKBitmap.FromImage(surface.Snapshot(new SKRectI(0, 0, newWidth, newHeight)));

                        var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);

                        var imageBytes = data.ToArray();
                        // Capturing the bytes lets every stream request from the new source get a
                        // fresh MemoryStream.
                        var imageSource = ImageSource.FromStream(() => new MemoryStream(imageBytes));

                        // On iOS the assignment goes through UiHelper's main-thread helper with an
                        // argument of 10 instead of being set directly.
                        if (LogicHelper.IsCurrentPlatformiOS)
                        {
                            UiHelper.BeginInvokeOnMainThreadSafeForceBeginDelay(10, () =>
                            {
                                localImage.Source = imageSource;
                            });
                        }
                        else
                        {
                            localImage.Source = imageSource;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }

            return null;
        }

        /// <summary>
        /// Retrieve a stream from uri (standard functionnality of MAUI, do not use it directly)
        /// </summary>
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var result = await DownloadStreamAsync(uri, cancellationToken).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Download a stream from uri (standard functionnality of MAUI, do not use it directly)
        /// </summary>
        public async Task<Stream> DownloadStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            // The cancellation token is never used. This implementation delegates to HttpClient, which has its own CancellationToken
            try
            {
                // On success the response content stream is returned; a non-success status or any
                // exception yields null.
                using var httpClient = new HttpClient();
                var httpResponse = await httpClient.GetAsync(uri);
                if (httpResponse.IsSuccessStatusCode)
                {
                    var httpStream = await httpResponse.Content.ReadAsStreamAsync();
                    return httpStream;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
