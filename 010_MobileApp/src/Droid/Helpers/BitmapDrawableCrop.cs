using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Helpers
{
    /// <summary>
    /// Bitmap Drawable Crop.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Drawable", Justification = "Correct word.")]
    public class BitmapDrawableCrop : BitmapDrawable
    {
        /// <summary>
        /// The height.
        /// </summary>
        private int moldHeight;

        /// <summary>
        /// The cropping.
        /// </summary>
        private Matrix.ScaleToFit scale;

        /// <summary>
        /// The matrix.
        /// </summary>
        private Matrix matrix = new Matrix();

        /// <summary>
        /// Initializes a new instance of the <see cref="BitmapDrawableCrop"/> class.
        /// </summary>
        /// <param name="bmp">Bitmap.</param>
        /// <param name="scale">Scale to fit mode.</param>
        public BitmapDrawableCrop(Bitmap bmp, Matrix.ScaleToFit scale)
            : base(bmp)
        {
            // The mapping matrix is computed in OnBoundsChange, so drawing before the first bounds
            // change uses an identity matrix.
            this.scale = scale;
        }

        /// <summary>
        /// Raises the bounds change event.
        /// </summary>
        /// <exception cref="T:System.ArgumentNullException">Bounds is null.</exception>
        /// <param name="bounds">Bounds.</param>
        protected override void OnBoundsChange(Rect bounds)
        {
            if (bounds == null)
            {
                throw new ArgumentNullException("bounds");
            }

            // The matrix is recomputed only when the height grows, so later shrinking keeps the
            // larger mapping.
            if (bounds.Height() > this.moldHeight)
            {
                this.moldHeight = bounds.Height();
                Bitmap bitmap = this.Bitmap;
                using (RectF bmpRect = new RectF(0, 0, bitmap.Width, bitmap.Height))
                {
                    RectF viewRect = null;
                    try
                    {
                        // Fit the bitmap to the viewport.
                        viewRect = new RectF(bounds);

                        // Maps the whole bitmap into the view rectangle according to the chosen
                        // fit mode.
                        this.matrix.SetRectToRect(bmpRect, viewRect, this.scale);
                    }
                    finally
                    {
                        if (viewRect != null)
                        {
                            viewRect.Dispose();
                            viewRect = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draw the specified canvas.
        /// </summary>
        /// <exception cref="T:System.ArgumentNullException">Canvas is null.</exception>
        /// <param name="canvas">Canvas.</param>
        public override void Draw(Canvas canvas)
        {
            if (canvas == null)
            {
                throw new ArgumentNullException("canvas");
            }

            // Fill the Background with the same color of the surce page.
            canvas.DrawColor(DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor).ToAndroid());

            // The page bar background colour is painted first, so any area the fitted bitmap
            // leaves uncovered shows that colour.
            canvas.DrawBitmap(this.Bitmap, this.matrix, null);
        }
    }
}
