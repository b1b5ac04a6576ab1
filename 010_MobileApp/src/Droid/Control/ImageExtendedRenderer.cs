using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Widget;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Control
{
    /// <summary>
    /// The Xamarin native control for Image
    /// </summary>
    public partial class ImageExtendedRenderer : ViewRenderer<Image, ImageView>
    {
        /// <summary>
        /// Shared by all instances and created once, by the first renderer constructed.
        /// </summary>
        private static BitmapFactory.Options decodingOptions;
        private bool isDisposed;
        private Context context;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageExtendedRenderer"/> class.
        /// </summary>
        /// <param name="context">
        /// The context instance.
        /// </param>
        public ImageExtendedRenderer(Context context)
            : base(context)
        {
            this.context = context;
            // AutoPackage is off so the renderer creates its own native ImageView in
            // OnElementChanged.
            this.AutoPackage = false;
            if (decodingOptions == null)
            {
                decodingOptions = new BitmapFactory.Options
                {
                    InDensity = 1,
                    InPreferredConfig = Bitmap.Config.Rgb565,
                    InScreenDensity = 1,
                    InTargetDensity = 1
                };
            }
        }

        /// <summary>
        /// Dispose the resources.
        /// </summary>
        /// <param name="disposing">
        /// Determines if weither managed resources should be disposed.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// React on change of the specified element.
        /// </summary>
        /// <param name="e"> The <see cref="ElementChangedEventArgs{TElement}"/> instance containing the event data. </param>
        /// <exception cref="ArgumentNullException"> Occurs when parameter <paramref name="e"/> is null. </exception>
        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:Dispose objects before losing scope",
            Justification = "Added to parent.")]
        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            base.OnElementChanged(e);

            // A native ImageView is only created for the first element; later element swaps reuse
            // it.
            if (e.OldElement == null)
            {
                this.SetNativeControl(new ImageView(this.Context));
            }

            // Both updates read this.Control, so they must run after SetNativeControl.
            if (e.NewElement != null)
            {
                this.UpdateBitmap();
                this.UpdateAspect();
            }
        }

        /// <summary>
        /// React on a property changed event.
        /// </summary>
        /// <param name="sender"> The event sender. </param>
        /// <param name="e"> The <see cref="PropertyChangedEventArgs"/> instance containing the event data. </param>
        /// <exception cref="ArgumentNullException"> Occurs when parameter <paramref name="e"/> is null. </exception>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == Image.SourceProperty.PropertyName)
            {
                this.UpdateBitmap();
            }
            else if (e.PropertyName == Image.AspectProperty.PropertyName)
            {
                this.UpdateAspect();
            }
        }

        private void UpdateAspect()
        {
            // Any Aspect other than AspectFill and AspectFit, including Fill, maps to FitXy, which
            // stretches the image without keeping its ratio.
            ImageView.ScaleType type = ImageView.ScaleType.FitCenter;
            if (this.Element.Aspect == Aspect.AspectFill)
            {
                type = ImageView.ScaleType.CenterCrop;
            }
            else if (this.Element.Aspect == Aspect.AspectFit)
            {
                type = ImageView.ScaleType.FitCenter;
            }
            else
            {
                type = ImageView.ScaleType.FitXy;
            }

            this.Control.SetScaleType(type);
        }

        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:Dispose objects before losing scope",
            Justification = "Background task.")]
        private void UpdateBitmap()
        {
            // The Uri and File checks are independent, and a source of another type leaves the
            // current bitmap in place.
            if (this.Element != null)
            {
                var uri = this.Element.Source as UriImageSource;
                if (uri != null)
                {
                    // The old image is cleared at once, so it is not shown while the download
                    // runs.
                    this.Control.SetImageBitmap(null);
                    new BitmapDownloaderTask(this.Control).Execute(uri.Uri.AbsoluteUri);
                }

                var file = this.Element.Source as FileImageSource;
                if (file != null)
                {
                    string pathToImage = file.File;
                    // The file name is looked up as a drawable resource name, not as a path on
                    // disk. An unknown name yields id 0.
                    int resourceId = this.Resources.GetIdentifier(pathToImage, "drawable", this.Context.PackageName);

                    Bitmap imageBitmap = BitmapFactory.DecodeResource(this.Resources, resourceId);
                    this.Control.SetImageBitmap(imageBitmap);
                }
            }
        }

        // Snap from https://developer.android.com/training/displaying-bitmaps/load-bitmap#read-bitmap
        private static int CalculateInSampleSize(BitmapFactory.Options options, int requestWidth, int requestHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            // A sample size of 1 means no downsampling. Example: 4000x3000 with a 1000x750 request
            // gives halves 2000x1500, and the loop stops at 2, giving 2000x1500 decoded.
            int inSampleSize = 1;

            if (height > requestHeight || width > requestWidth)
            {
                var halfHeight = height / 2;
                var halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > requestHeight
                        && (halfWidth / inSampleSize) > requestWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        /// <summary>
        /// An async task to download the image from a URL
        /// </summary>
        private partial class BitmapDownloaderTask : AsyncTask<string, Java.Lang.Void, Bitmap>
        {
            private readonly ImageView imageViewIntern;

            /// <summary>
            /// Initializes a new instance of the <see cref="BitmapDownloaderTask"/> class
            /// </summary>
            /// <param name="imageView"> The ImageView instance </param>
            /// <exception cref="ArgumentException"> Occurs when parameter <paramref name="imageView"/> is null. </exception>
            public BitmapDownloaderTask(ImageView imageView)
            {
                this.imageViewIntern = imageView ??
                                           throw new ArgumentNullException(nameof(imageView));
            }

            /// <summary>
            /// Gets the URL of the file
            /// </summary>
            public string Url { get; private set; }

            /// <summary>
            /// The work to run in background
            /// </summary>
            /// <param name="params"> The params </param>
            /// <returns> The image as Bitmap </returns>
            /// <exception cref="ArgumentNullException"> Occurs when parameter <paramref name="params"/> is null. </exception>
            protected override Bitmap RunInBackground(params string[] @params)
            {
                if (@params == null)
                {
                    throw new ArgumentNullException(nameof(@params));
                }

                this.Url = @params[0];
                return DownloadRemoteImage(this.Url);
            }

            /// <summary>
            /// Do post-execute work
            /// </summary>
            /// <param name="bitmap"> The image as Bitmap </param>
            protected override void OnPostExecute(Bitmap bitmap)
            {
                // A cancelled task shows no image but still clears the view to null.
                if (this.IsCancelled)
                {
                    bitmap = null;
                }

                if (this.imageViewIntern != null)
                {
                    // Exceptions from setting the bitmap are swallowed, for example when the view
                    // is no longer usable.
                    try
                    {
                        this.imageViewIntern.SetImageBitmap(bitmap);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            /// <summary>
            /// The matrix scales only when the width exceeds maxWidth, by the same factor on both
            /// axes. Example: 2000x1000 with a max of 500 gives a factor of 0.25 and a 500x250
            /// bitmap. Otherwise the scale is 1.
            /// </summary>
            private static Bitmap ResizedBitmap(Bitmap bm, float maxWidth)
            {
                int width = bm.Width;
                int height = bm.Height;
                float sizeFactor = 1f;
                float newWidth = 1f;
                float newHeight = 1f;

                if (width > maxWidth)
                {
                    sizeFactor = maxWidth / width;
                    newHeight = sizeFactor;
                    newWidth = sizeFactor;
                }

                using (Matrix matrix = new Matrix())
                {
                    matrix.PostScale(newWidth, newHeight);
                    Bitmap resizedBitmap = Bitmap.CreateBitmap(bm, 0, 0, width, height, matrix, false);

                    return resizedBitmap;
                }
            }
        }
    }
}
