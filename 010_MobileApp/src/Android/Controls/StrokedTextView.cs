/*
 * Draws a TextView's text with an outline: the text is painted once as a white stroke of width 2
 * and again as a dark fill on top, right-aligned and vertically centred, with any compound
 * drawables at the top-left padding corner. The result is kept in a bitmap the size of the view,
 * rebuilt only after the text or the size changes, and copied to the screen on each draw. When the
 * view has no positive size there is no bitmap and the plain TextView drawing is used.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace MobileApp.Android.Controls
{
    public class StrokedTextView : TextView
    {
        protected StrokedTextView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public StrokedTextView(Context context)
            : base(context, null)
        {
            Init(context, null, 0);
        }

        public StrokedTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Init(context, attrs, 0);
        }

        public StrokedTextView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Init(context, attrs, defStyle);
        }

        private void Init(Context context, IAttributeSet attrs, int defStyle)
        {
            // mPaint already exists here because C# field initialisers run before any base
            // constructor; these colours replace the view's own text colour in the cached drawing.
            mStrokeColor = Color.White;
            mStrokeWidth = 2;
            mTextColor = Color.ParseColor("#444444");

            mUpdateCachedBitmap = true;

            mPaint.AntiAlias = true;
            mPaint.SetStyle(Paint.Style.FillAndStroke);
        }

        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            base.OnTextChanged(text, start, lengthBefore, lengthAfter);
            mUpdateCachedBitmap = true;
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            // A zero width or height cannot back a bitmap, so the cache is dropped and OnDraw
            // falls back to the base drawing.
            if (w > 0 && h > 0)
            {
                mUpdateCachedBitmap = true;
                mCache = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
            }
            else
            {
                mCache = null;
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (mCache != null)
            {
                if (mUpdateCachedBitmap)
                {
                    int viewW = MeasuredWidth;
                    int viewH = MeasuredHeight;

                    String s = Text;
                    Rect r = new Rect();
                    Paint p = this.Paint;
                    // Width is measured with the view's own paint, whose text size mPaint copies
                    // below, so measurement and drawing agree; the height of "x" drives the
                    // vertical centring.
                    int textWidth = (int)p.MeasureText(s);
                    p.GetTextBounds("x", 0, 1, r);

                    mCanvas.SetBitmap(mCache);
                    // Clearing to transparent removes the previous text before redrawing.
                    mCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);

                    int l = this.PaddingLeft;
                    int top = this.PaddingTop;
                    Drawable[] ds = this.GetCompoundDrawables();
                    // GetCompoundDrawables returns left, top, right and bottom in that order, and
                    // each non-null one is drawn at its intrinsic size from the same top-left
                    // padding point.
                    for (int i = 0; i < ds.Length; ++i)
                    {
                        if (ds[i] != null)
                        {
                            ds[i].SetBounds(l, top, l + ds[i].IntrinsicWidth, top + ds[i].IntrinsicHeight);
                            ds[i].Draw(mCanvas);
                        }
                    }

                    // The text is right-aligned: a 200-pixel view with 10 pixels of right padding
                    // and 80-pixel text starts it at x = 110. The baseline is half of view height
                    // plus x-height, so (60 + 20) / 2 gives 40.
                    int textX = viewW - this.PaddingRight - textWidth;
                    int textY = (viewH + r.Height()) / 2;

                    // The wider stroke pass draws first, then the fill pass with zero stroke width
                    // covers its inner part, leaving a white edge around the text.
                    mPaint.StrokeWidth = mStrokeWidth;
                    mPaint.Color = mStrokeColor;
                    mPaint.TextSize = this.TextSize;
                    mCanvas.DrawText(s, textX, textY, mPaint);
                    mPaint.StrokeWidth = 0;
                    mPaint.Color = mTextColor;
                    mCanvas.DrawText(s, textX, textY, mPaint);

                    mUpdateCachedBitmap = false;
                }

                canvas.DrawBitmap(mCache, 0.0f, 0.0f, mPaint);
            }
            else
            {
                base.OnDraw(canvas);
            }
        }

        private Bitmap mCache;
        private Canvas mCanvas = new Canvas();
        private Paint mPaint = new Paint();
        private bool mUpdateCachedBitmap;
        private Color mStrokeColor;
        private float mStrokeWidth;
        private Color mTextColor;
    }
}
