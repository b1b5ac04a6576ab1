/*
 * Keeps a list of colored straight segments and repaints all of them over an offscreen bitmap on
 * every draw pass. DrawLine records a segment in the current color and invalidates the view, and
 * Clear empties the list. OnDraw paints nothing until DefineSize has been called with a positive
 * size.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

using MobileApp.Droid.Hook;

namespace MobileApp.Droid.Control
{
    public class DrawView : View
    {
        /// <summary>
        /// drawPaint is one stroke paint reused for every segment, with its color switched per
        /// line; canvasPaint is used only to blit the bitmap.
        /// </summary>
        private Paint drawPaint, canvasPaint;
        private Canvas drawCanvas;
        private Bitmap canvasBitmap;
        /// <summary>
        /// Segments in the order they were added, so later segments are painted over earlier ones.
        /// </summary>
        private List<Line> lines = new List<Line>();

        /// <summary>
        /// The last whole-pixel size given to DefineSize, kept so an unchanged size does not
        /// recreate the bitmap.
        /// </summary>
        private int currentWidth;
        private int currentHeight;

        public Color CurrentLineColor { get; set; }

        public float PenWidth { get; set; }

        public DrawView(Context context) : base(context)
        {
            this.Start();
        }

        public void DefineSize(double width, double height)
        {
            // A zero or negative size is ignored and leaves any existing bitmap in place.
            if (width > 0 && height > 0)
            {
                // Fractions are dropped, so 300.7 x 200.2 becomes 300 x 200. A later call with
                // 300.4 x 200.9 floors to the same size and keeps the current bitmap.
                int iWidth = (int)Math.Floor(width);
                int iHeight = (int)Math.Floor(height);

                if (Math.Abs(iWidth - this.currentWidth) > 0 || Math.Abs(iHeight - this.currentHeight) > 0)
                {
                    this.currentHeight = iHeight;
                    this.currentWidth = iWidth;

                    // The new blank bitmap replaces the old one. Stored segments survive because
                    // they are repainted from the list, not from the bitmap.
                    this.canvasBitmap = Bitmap.CreateBitmap(iWidth, iHeight, Bitmap.Config.Argb8888);
                    this.drawCanvas = new Canvas(this.canvasBitmap);
                }
            }
        }

        private void Start()
        {
            this.CurrentLineColor = Color.Black;
            this.PenWidth = 5;

            this.drawPaint = new Paint
            {
                Color = this.CurrentLineColor,
                AntiAlias = true,
                StrokeWidth = this.PenWidth
            };

            this.drawPaint.SetStyle(Paint.Style.Stroke);
            this.drawPaint.StrokeJoin = Paint.Join.Round;
            this.drawPaint.StrokeCap = Paint.Cap.Round;

            this.canvasPaint = new Paint() { Dither = true };
        }

        /// <summary>
        /// Until DefineSize has created the bitmap, a draw pass draws neither the bitmap nor the
        /// lines.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            if (this.canvasBitmap != null)
            {
                canvas.DrawBitmap(this.canvasBitmap, 0, 0, this.canvasPaint);
                foreach (Line item in this.lines)
                {
                    // The shared paint takes each segment's own color, so the color captured in
                    // DrawLine stays with that segment.
                    this.drawPaint.Color = item.Color;

                    Path path = new Path();
                    // Stored coordinates are multiplied by DeviceHook.DensityIntern only at draw
                    // time.
                    path.MoveTo(item.StartX * DeviceHook.DensityIntern, item.StartY * DeviceHook.DensityIntern);

                    path.LineTo(item.EndX * DeviceHook.DensityIntern, item.EndY * DeviceHook.DensityIntern);

                    canvas.DrawPath(path, this.drawPaint);
                }
            }
        }

        public void DrawLine(float startX, float startY, float endX, float endY)
        {
            // The color is captured now, so changing CurrentLineColor later does not recolor this
            // segment.
            this.lines.Add(new Line(this.CurrentLineColor, startX, startY, endX, endY));
            // Invalidate schedules OnDraw, which repaints every stored segment.
            this.Invalidate();
        }

        public void Clear()
        {
            // Only the segment list is emptied; the bitmap is kept.
            this.lines.Clear();
            this.Invalidate();
        }

        /// <summary>
        /// Holds one segment's unscaled end points together with its color.
        /// </summary>
        private class Line
        {
            public float StartX { get; set; }
            public float StartY { get; set; }
            public float EndX { get; set; }
            public float EndY { get; set; }
            public Color Color { get; set; }

            public Line(Color color, float startX, float startY, float endX, float endY)
            {
                this.Color = color;
                this.StartX = startX;
                this.StartY = startY;
                this.EndX = endX;
                this.EndY = endY;
            }
        }
    }
}
