/*
 * Renders LabelAlt elements as a FormsTextView, copying text, color, font, alignment and
 * line-break settings from the element, and can draw a filled rounded background when
 * CurvedBackgroundColor is set. OnElementChanged creates the native view once and applies the
 * settings, and OnElementPropertyChanged sends each property change to the matching Update method.
 * GetDesiredSize caches its last measurement, and UpdateGravity, UpdateLineBreakMode and
 * UpdateText clear that cache so the next layout measures again. Text, color and font changes all
 * go through UpdateText, which calls UpdateColor, UpdateFont and UpdateBackgroundCustom.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Android.Text;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.Graphics.Drawables;
using LabelAlt =  MobileApp.Ui.Extension.LabelExtended;
using Color = Xamarin.Forms.Color;
using Android.Graphics;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.App;

[assembly: ExportRenderer(typeof(LabelAlt), typeof(MobileApp.Droid.Control.LabelExtendedRenderer))]

namespace MobileApp.Droid.Control
{
    public class LabelExtendedRenderer : ViewRenderer<LabelAlt, TextView>
    {
        /// <summary>
        /// The native view's own text colors, captured before any color is applied. They are
        /// restored when TextColor is Default and before new text is applied after formatted text.
        /// </summary>
        ColorStateList labelTextColorDefault;
        /// <summary>
        /// Together with lastConstraintWidth, holds the raw measure specs of the last real
        /// measurement, which GetDesiredSize compares against to decide whether lastSizeRequest can
        /// be reused.
        /// </summary>
        int lastConstraintHeight;
        int lastConstraintWidth;
        /// <summary>
        /// Null means there is no reusable measurement, either because nothing was measured yet or
        /// because an Update method cleared it.
        /// </summary>
        SizeRequest? lastSizeRequest;
        FormsTextView view;
        /// <summary>
        /// True while the view shows a spannable built from FormattedText rather than plain Text.
        /// </summary>
        bool wasFormatted;
        /// <summary>
        /// The last typeface and text size applied by UpdateFont, so the view is only touched when
        /// one of them differs. The size starts at -1, so the first call always sets it.
        /// </summary>
        Typeface lastTypeface;
        private float lastTextSize=-1;
        /// <summary>
        /// Fix for line back ground
        /// </summary>
        private GradientDrawable gradientBackground;
        private readonly Context context;

        public LabelExtendedRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        /// <summary>
        /// Fix for line back ground
        /// </summary>
        private int AdditionalPadding
        {
            get
            {
                // Gives 40 when a curved background color is set and 0 otherwise.
                if (Element.CurvedBackgroundColor != null)
                    return 40;
                return 0;
            }
        }

        /// <summary>
        /// Returns the cached result when the constraints match exactly, or when the old result was
        /// smaller than the old constraints in both directions (so it was not clipped) and still
        /// fits within the new ones. Example: old specs of 500x300 px gave 200x40; new specs of
        /// 400x100 reuse it, since 200&lt;500, 40&lt;300, 400&gt;=200 and 100&gt;=40. A new width
        /// of 150 forces a new measurement.
        /// </summary>
        public override SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint)
        {
            if (lastSizeRequest.HasValue)
            {
                bool cacheValid = widthConstraint == lastConstraintWidth && heightConstraint == lastConstraintHeight;
                if (!cacheValid)
                {
                    // constraints changed, but the last result can be reused if it did not fill the last constraints and still fits the new ones
                    int lastConstraintWidthSize = GetSize(lastConstraintWidth);
                    int lastConstraintHeightSize = GetSize(lastConstraintHeight);
                    int newConstraintWidthSize = GetSize(widthConstraint);
                    int newConstraintHeightSize = GetSize(heightConstraint);

                    cacheValid = (lastSizeRequest.Value.Request.Width < lastConstraintWidthSize) && (lastSizeRequest.Value.Request.Height < lastConstraintHeightSize)
                                       && (newConstraintWidthSize >= lastSizeRequest.Value.Request.Width && newConstraintHeightSize >= lastSizeRequest.Value.Request.Height);
                }

                if (cacheValid)
                    return lastSizeRequest.Value;
            }

            var result = base.GetDesiredSize(widthConstraint, heightConstraint);
            // Minimum width is the smaller of 10 dp in pixels and the requested width, which lets
            // the layout shrink the label down to 10 dp. Minimum height stays equal to the
            // requested height.
            result.Minimum = new Xamarin.Forms.Size(Math.Min(Context.ToPixels(10), result.Request.Width), result.Request.Height);

            // These values are stored only after a real measurement, never when the cache is hit.
            lastConstraintWidth = widthConstraint;
            lastConstraintHeight = heightConstraint;
            lastSizeRequest = result;

            return result;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<LabelAlt> e)
        {
            base.OnElementChanged(e);

            if (e == null)
                throw new ArgumentNullException("e");

            // When the element is detached, the native view and all cached state are left as they
            // are.
            if (e.NewElement == null)
                return;

            // The native view is created once per renderer and reused when another element
            // replaces the current one.
            if (view == null)
            {
                view = new FormsTextView(Context);

                // Read before any color is set, so this holds the view's default rather than an
                // element's color.
                labelTextColorDefault = view.TextColors;

                SetNativeControl(view);
            }

            // When an element replaces another, text and background are always reapplied, but line
            // break mode and gravity are reapplied only when they differ from the old element's
            // values, because the view still holds the old ones.
            if (e.OldElement != null)
            {
                // force a layout on text reset
                view.SkipNextInvalidate();
                UpdateText();
                if (e.OldElement.LineBreakMode != e.NewElement.LineBreakMode)
                    UpdateLineBreakMode();
                if (e.OldElement.HorizontalTextAlignment != e.NewElement.HorizontalTextAlignment
                    || e.OldElement.VerticalTextAlignment != e.NewElement.VerticalTextAlignment)
                    UpdateGravity();

                UpdateBackgroundCustom(); // fix for line
            }
            else
            {
                // First attachment applies every setting from scratch.
                UpdateText();
                UpdateLineBreakMode();
                UpdateGravity();
                UpdateBackgroundCustom(); // fix for line
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e == null)
                throw new ArgumentNullException("e");

            // Color and font changes also go through UpdateText, so formatted text is rebuilt with
            // the new color or font instead of only the plain-text view properties changing.
            if (e.PropertyName == Label.HorizontalTextAlignmentProperty.PropertyName ||
                e.PropertyName == Label.VerticalTextAlignmentProperty.PropertyName)
                UpdateGravity();
            else if (e.PropertyName == Label.TextColorProperty.PropertyName)
                UpdateText();
            else if (e.PropertyName == Label.FontProperty.PropertyName)
                UpdateText();
            else if (e.PropertyName == Label.LineBreakModeProperty.PropertyName)
                UpdateLineBreakMode();
            else if (e.PropertyName == Label.TextProperty.PropertyName ||
                e.PropertyName == Label.FormattedTextProperty.PropertyName)
                UpdateText();
            /// <remarks> Fix for line background</remarks>
            else if (e.PropertyName == LabelAlt.CurvedBackgroundColorProperty.PropertyName ||
                e.PropertyName == LabelAlt.CurvedCornerRadiusProperty.PropertyName)
                UpdateBackgroundCustom();
        }

        void UpdateColor()
        {
            var textColor = Element.TextColor;

            // Color.Default means no color was chosen, so the captured native colors are restored
            // instead of converting Default.
            if (textColor != Color.Default)
                this.view.SetTextColor(textColor.ToAndroid());
            else
                this.view.SetTextColor(labelTextColorDefault);
        }

        void UpdateFont()
        {
            var font = Element.Font;

            // Each value is compared with the last one applied, and the view is updated only when
            // it changed, which avoids needless relayouts.
            Typeface tf = font.ToTypeface();
            if (tf != this.lastTypeface)
            {
                this.view.Typeface = tf;
                lastTypeface = tf;
            }

            var scaledPixel = font.ToScaledPixel();
            if (scaledPixel != this.lastTextSize)
            {
                this.view.TextSize = scaledPixel;
                lastTextSize = scaledPixel;
            }
        }

        void UpdateGravity()
        {
            var element = Element;

            // Values that match none of the branches fall back to Left horizontally and
            // CenterVertical vertically. Example: Center with End gives CenterHorizontal | Bottom.
            GravityFlags horizontal = GravityFlags.Left;
            if (element.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Start)
                horizontal = GravityFlags.Left;
            else if (element.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Center)
                horizontal = GravityFlags.CenterHorizontal;
            else if (element.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.End)
                horizontal = GravityFlags.Right;

            GravityFlags vertical = GravityFlags.CenterVertical;
            if (element.VerticalTextAlignment == Xamarin.Forms.TextAlignment.Start)
                vertical = GravityFlags.Top;
            else if (element.VerticalTextAlignment == Xamarin.Forms.TextAlignment.Center)
                vertical = GravityFlags.CenterVertical;
            else if (element.VerticalTextAlignment == Xamarin.Forms.TextAlignment.End)
                vertical = GravityFlags.Bottom;

            this.view.Gravity = horizontal | vertical;

            // A gravity change clears the measurement cache so the next layout measures again.
            lastSizeRequest = null;
        }

        void UpdateLineBreakMode()
        {
            var element = Element;

            switch (element.LineBreakMode)
            {
                // NoWrap ignores MaxLinesExtended and forces a single line without ellipsis.
                case LineBreakMode.NoWrap:
                    view.SetSingleLine(true);
                    view.Ellipsize = null;
                    break;
                // WordWrap and CharacterWrap are handled the same way: several lines, no ellipsis,
                // capped at MaxLinesExtended, or at 100 when it is zero or negative.
                case LineBreakMode.WordWrap:
                    view.SetSingleLine(false);
                    view.Ellipsize = null;
                    if (Element.MaxLinesExtended > 0)
                    {
                        view.SetMaxLines(Element.MaxLinesExtended);
                    }
                    else
                    {
                        view.SetMaxLines(100);
                    }
                    break;
                case LineBreakMode.CharacterWrap:
                    view.SetSingleLine(false);
                    view.Ellipsize = null;
                    if (Element.MaxLinesExtended > 0)
                    {
                        view.SetMaxLines(Element.MaxLinesExtended);
                    }
                    else
                    {
                        view.SetMaxLines(100);
                    }
                    break;
                // The three truncation modes stay single-line unless MaxLinesExtended is positive.
                // Example: TailTruncation with MaxLinesExtended 3 allows three lines, with the
                // ellipsis at the end.
                case LineBreakMode.HeadTruncation:
                    if (Element.MaxLinesExtended > 0)
                    {
                        view.SetSingleLine(false);
                        view.SetMaxLines(Element.MaxLinesExtended);
                    }
                    else
                        view.SetSingleLine(true);

                    view.Ellipsize = TextUtils.TruncateAt.Start;
                    break;
                case LineBreakMode.TailTruncation:
                    if (Element.MaxLinesExtended > 0)
                    {
                        view.SetSingleLine(false);
                        view.SetMaxLines(Element.MaxLinesExtended);
                    }
                    else
                        view.SetSingleLine(true);

                    view.Ellipsize = TextUtils.TruncateAt.End;
                    break;
                case LineBreakMode.MiddleTruncation:
                    if (Element.MaxLinesExtended > 0)
                    {
                        view.SetSingleLine(false);
                        view.SetMaxLines(Element.MaxLinesExtended);
                    }
                    else
                        view.SetSingleLine(true);

                    view.Ellipsize = TextUtils.TruncateAt.Middle;
                    break;
            }

            // The cache is cleared even when the mode matches no case and the view was not
            // changed.
            lastSizeRequest = null;
        }

        /// <summary>
        /// Plain text sets Text and then applies color and font to the view. Formatted text is
        /// turned into a spannable whose default font comes from FontSize and FontAttributes and
        /// whose default color is TextColor, so in that branch the view's own typeface and size are
        /// not updated.
        /// </summary>
        void UpdateText()
        {
            var isAlreadyFormatted = wasFormatted;

            // When the previous text was formatted, the view's color is first reset to the
            // captured default before either branch applies the new text.
            if (isAlreadyFormatted)
                this.view.SetTextColor(labelTextColorDefault);

            if (Element.FormattedText == null)
            {
                view.Text = Element.Text;
                UpdateColor();
                UpdateFont();
                wasFormatted = false;
            }
            else
            {
                var spannable = (Element.FormattedText ?? Element.Text).ToAttributed(Font.SystemFontOfSize(Element.FontSize, Element.FontAttributes), Element.TextColor, view);
                view.TextFormatted = spannable;
                wasFormatted = true;
            }
            /// <remarks> Fix for line background</remarks>
            UpdateBackgroundCustom();
            // New text can change the size the label needs, so the cached measurement is dropped.
            lastSizeRequest = null;
        }
        static int GetSize(int measureSpec)
        {
            // The top two bits of an Android MeasureSpec hold the mode and the lower 30 hold the
            // size. Masking keeps only the size in pixels, so an AT_MOST spec for 500 px yields
            // 500.
            return measureSpec & 0x3FFFFFFF;
        }

        /// <remarks> Fix for line background</remarks>
        private void UpdateBackgroundCustom()
        {

            // Each call builds a new rectangle drawable with fill and a 4 px stroke in the same
            // color, and with the corner radius converted from dp to pixels. Example:
            // CurvedCornerRadius 8 at density 2 gives 16 px.
            if (Element.CurvedBackgroundColor != null)
            {
                gradientBackground = new GradientDrawable();
                gradientBackground.SetShape(ShapeType.Rectangle);
                gradientBackground.SetColor(Element.CurvedBackgroundColor.Value.ToAndroid());
                gradientBackground.SetStroke(4, Element.CurvedBackgroundColor.Value.ToAndroid());
                gradientBackground.SetCornerRadius(DpToPixels(context, Convert.ToSingle(Element.CurvedCornerRadius)));
                Control.SetBackground(gradientBackground);

            }
        }

        private static float DpToPixels(Context context, float valueInDp)
        {

            // Uses the application context's display metrics. ApplyDimension with Dip multiplies
            // the value by the screen density.
            DisplayMetrics metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }
    }
}
