/*
 * Shows a local PDF file one page at a time as a bitmap inside an inflated layout with previous,
 * next, zoom-in and zoom-out buttons, and lets the user drag the page around. CleanupAndLoad opens
 * a PdfRenderer for the element's FilePath. ShowPage then renders the current page into a bitmap
 * and works out a scale that fits it to the screen. Zoom is a scale matrix on the ImageView that
 * ResetScale rebuilds, while dragging in OnTouch adds translation to that matrix within limits.
 * _pdfRenderer, _currentPage, _currentPageNumber and the two scale fields are shared by all of
 * these paths, and ShowPage runs only after _pdfRenderer is set.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Pdf;
using Android.OS;
using Android.Views;
using Android.Widget;
using NV.Xamarin.Forms.Controls;
using Xamarin.Forms.Platform.Android.AppCompat;
using PdfView = NV.Xamarin.Forms.Controls.PdfView;

namespace MobileApp.Droid.Renderers
{
    public class PdfViewRenderer : ViewRenderer<PdfView, LinearLayout>, Android.Views.View.IOnTouchListener
    {
        /// <summary>
        /// The open page is kept so it can be closed before another page is opened or the document
        /// is replaced.
        /// </summary>
        private PdfRenderer.Page _currentPage;
        private PdfRenderer _pdfRenderer;

        private ImageView _imageView;

        private Android.Widget.LinearLayout _layout;

        /// <summary>
        /// Zero-based index of the page being shown.
        /// </summary>
        private int _currentPageNumber;

        /// <summary>
        /// Last touch position, used to turn each move event into a delta since the previous event.
        /// </summary>
        private float _originalX;
        private float _originalY;

        /// <summary>
        /// _startScale is the fit-to-screen scale of the current page, and _scale is the scale
        /// currently applied.
        /// </summary>
        private float _startScale = 1.0f;
        private float _scale = 1.0f;

        public PdfViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<PdfView> e)
        {
            base.OnElementChanged(e);
            // The native layout is built only once. Later element changes reuse it and only reload
            // the document.
            if (Control == null)
            {
                var inflator = LayoutInflater.From(Context);
                _layout = (LinearLayout)inflator.Inflate(Resource.Layout.pdf, null);

                _imageView = _layout.FindViewById<ImageView>(Resource.Id.imagemanual);
                _imageView.SetScaleType(ImageView.ScaleType.Matrix);
                _imageView.SetOnTouchListener(this);

                var previousButton = _layout.FindViewById<Button>(Resource.Id.btnpreviousmanual);
                previousButton.Click += PreviousButton_Click;

                var nextButton = _layout.FindViewById<Button>(Resource.Id.btnnextmanual);
                nextButton.Click += NextButton_Click;

                var zoomInButton = _layout.FindViewById<Button>(Resource.Id.btnzoominpdf);
                zoomInButton.Click += ZoomInButton_Click;

                var zoomOutButton = _layout.FindViewById<Button>(Resource.Id.btnzoomoutpdf);
                zoomOutButton.Click += ZoomOutButton_Click;

                SetNativeControl(_layout);
            }

            if (e.NewElement != null)
            {
                var pdfView = Element;
                if (pdfView != null)
                {
                    CleanupAndLoad(pdfView);
                }
            }
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            // With no document, the null-conditional comparison is false and nothing happens.
            // Otherwise paging stops at the last page, for example index 4 of a 5-page file.
            if (_pdfRenderer?.PageCount > _currentPageNumber + 1)
            {
                _currentPageNumber++;
                ShowPage();
            }
        }

        private void PreviousButton_Click(object sender, EventArgs e)
        {
            if (_pdfRenderer != null && _currentPageNumber - 1 >= 0)
            {
                _currentPageNumber--;
                ShowPage();
            }
        }

        private void ZoomInButton_Click(object sender, EventArgs e)
        {
            // Zoom grows in steps of 0.5 up to 4. At 3.6 the next step would give 4.1, so the
            // scale stays at 3.6.
            if (_scale + 0.5f <= 4)
            {
                _scale += 0.5f;
            }

            ResetScale();
        }

        private void ZoomOutButton_Click(object sender, EventArgs e)
        {
            // This is the same as _scale being at least _startScale, so the smallest reachable
            // scale is half a step below the fit scale. With _startScale 0.9, the scale can drop
            // to 0.4 and no further.
            if (_scale - 0.5f >= _startScale - 0.5f)
            {
                _scale -= 0.5f;
            }

            ResetScale();
        }

        /// <summary>
        /// Replaces the whole image matrix, so any translation from dragging is lost when the zoom
        /// changes.
        /// </summary>
        private void ResetScale()
        {
            var matrix = new Android.Graphics.Matrix();
            matrix.SetScale(_scale, _scale);
            _imageView.ImageMatrix = matrix;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // A FilePath change reloads the document only after the native layout exists.
            if (e.PropertyName == "FilePath" && Control != null && _imageView != null)
            {
                var pdfView = Element;
                if (pdfView != null)
                {
                    CleanupAndLoad(pdfView);
                }
            }
        }

        private void CleanupAndLoad(PdfView pdfView)
        {
            // A new document replaces the old one only if it opened. A path that fails to load
            // leaves the current document and page on screen.
            if (!string.IsNullOrWhiteSpace(pdfView.FilePath))
            {
                var loadingResult = LoadPdf(pdfView.FilePath);
                if (loadingResult != null)
                {
                    _currentPage?.Close();
                    _currentPage = null;
                    _pdfRenderer?.Close();
                    _pdfRenderer = loadingResult;
                    _currentPageNumber = 0;
                    ShowPage();
                }
            }
            else
            {
                // A blank path closes and clears the page and renderer, but the last bitmap stays
                // in the ImageView.
                _currentPage?.Close();
                _currentPage = null;
                _pdfRenderer?.Close();
                _pdfRenderer = null;
            }
        }

        private PdfRenderer LoadPdf(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return null;
            }

            // A missing file, or one PdfRenderer cannot parse, gives null. On a parse failure the
            // descriptor is closed here, and on success it is handed to the returned renderer.
            var jFile = new Java.IO.File(filePath);
            if (jFile.Exists())
            {
                var fileDescriptor = ParcelFileDescriptor.Open(jFile, ParcelFileMode.ReadOnly);
                if (fileDescriptor != null)
                {
                    try
                    {
                        return new PdfRenderer(fileDescriptor);
                    }
                    catch (Java.IO.IOException)
                    {
                        fileDescriptor.Close();
                    }
                }
            }

            return null;
        }

        private void ShowPage()
        {
            // PdfRenderer allows only one open page at a time, so the previous page is closed
            // before OpenPage.
            _currentPage?.Close();
            _scale = 1.0f;
            ResetScale();
            var newPage = _pdfRenderer.OpenPage(_currentPageNumber);

            float actualPageWidth = Resources.DisplayMetrics.WidthPixels;
            float actualPageHeight = Resources.DisplayMetrics.HeightPixels;
            // The page is rendered at twice its size in PDF points. For example, a 612 by 792 page
            // becomes a 1224 by 1584 bitmap.
            var scaleToFit = 2;

            float targetWidth = (newPage.Width) * scaleToFit;
            float targetHeight = (newPage.Height) * scaleToFit;

            float startScale = 1.0f;

            // When the doubled page is larger than the screen on either axis, the fit scale comes
            // from the axis that overflows more. With a 1080 by 1920 screen and a 1224 by 1584
            // target, width overflows by 144 and height by -336, so startScale is 1080 / 1224,
            // about 0.88.
            if (targetWidth > actualPageWidth || targetHeight > actualPageHeight)
            {
                if (targetWidth - actualPageWidth > targetHeight - actualPageHeight)
                {
                    startScale = actualPageWidth / targetWidth;
                }
                else
                {
                    startScale = actualPageHeight / targetHeight;
                }
            }

            _startScale = startScale;
            _scale = startScale;

            // The bitmap holds the full doubled size, and shrinking it to the screen is done only
            // by the image matrix.
            var bitmap = Android.Graphics.Bitmap.CreateBitmap((int)targetWidth, (int)targetHeight, Android.Graphics.Bitmap.Config.Argb8888);

            newPage.Render(bitmap, null, null, PdfRenderMode.ForDisplay);

            _currentPage = newPage;

            _imageView.SetImageBitmap(bitmap);

            // Applies the new fit scale, which also drops any translation left from dragging the
            // previous page.
            ResetScale();
        }

        /// <summary>
        /// Returns true for every event so the ImageView consumes the whole gesture. Down records
        /// the start point, and each Move pans by the delta since the previous event.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    _originalX = e.GetX();
                    _originalY = e.GetY();
                    break;
                case MotionEventActions.Move:

                    var currentMatrix = new Android.Graphics.Matrix();
                    currentMatrix.Set(_imageView.ImageMatrix);

                    var xDiff = e.GetX() - _originalX;
                    var yDiff = e.GetY() - _originalY;

                    try
                    {
                        var p = new float[9];
                        _imageView.ImageMatrix.GetValues(p);

                        var xx = p[Android.Graphics.Matrix.MtransX];
                        var yy = p[Android.Graphics.Matrix.MtransY];

                        var scaleX = p[Android.Graphics.Matrix.MscaleX];
                        var scaleY = p[Android.Graphics.Matrix.MscaleY];

                        // Each axis is checked on its own, and a move that would break a limit is
                        // cancelled on that axis only. The left edge may not go right of 0, and
                        // the top edge may go no lower than 80 times the vertical scale.
                        if (xx + xDiff > 0)
                        {
                            xDiff = 0;
                        }

                        if (yy + yDiff > 0 + 80 * scaleY)
                        {
                            yDiff = 0;
                        }

                        float actualPageWidth = Resources.DisplayMetrics.WidthPixels;
                        float actualPageHeight = Resources.DisplayMetrics.HeightPixels;

                        var documentWidth = _imageView.Drawable.IntrinsicWidth;
                        var documentHeight = _imageView.Drawable.IntrinsicHeight;

                        // The right edge may not go left of the screen width, and the bottom edge
                        // may not go above the screen height less 150 density-independent units.
                        if (xx + xDiff < actualPageWidth - (documentWidth * scaleX))
                        {
                            xDiff = 0;
                        }

                        if (yy + yDiff < actualPageHeight - (Resources.DisplayMetrics.Density * 150) - (documentHeight * scaleY))
                        {
                            yDiff = 0;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // If reading the matrix or the drawable threw above, the delta is applied
                    // without limits.
                    currentMatrix.PostTranslate(xDiff, yDiff);

                    // Moving the origin to the current point makes the next move event yield only
                    // the new movement.
                    _originalX = e.GetX();
                    _originalY = e.GetY();

                    _imageView.ImageMatrix = currentMatrix;

                    break;
            }

            return true;
        }


    }
}
