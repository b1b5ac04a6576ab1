// Stand-in for Mono.Android's Android.Graphics drawing types: paints and typefaces that hold their settings,
// a canvas that draws nowhere (a device's screen is not rebuilt), bitmaps as pixel arrays, and drawables.
using System;
using System.IO;
using Android.Runtime;

namespace Android.Graphics
{
    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object
    {
        Typeface(string family, TypefaceStyle style) { Family = family; Style = style; }
        public string Family { get; }
        public TypefaceStyle Style { get; }
        public bool IsBold => (Style & TypefaceStyle.Bold) != 0;
        public bool IsItalic => (Style & TypefaceStyle.Italic) != 0;
        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static Typeface DefaultBold { get; } = new Typeface("sans-serif", TypefaceStyle.Bold);
        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName, style);
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Family, style);
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface(path, TypefaceStyle.Normal);
        public static Typeface CreateFromFile(string path) => new Typeface(path, TypefaceStyle.Normal);
    }

    public class Paint : Java.Lang.Object
    {
        public Paint() { }
        public Paint(PaintFlags flags) { Flags = flags; }
        public PaintFlags Flags { get; set; }
        public Color Color { get; set; }
        public int Alpha { get; set; } = 255;
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; } = 12f;
        public bool AntiAlias { get; set; }
        public Style StrokeStyle { get; set; }
        public Typeface Typeface { get; set; }
        public void SetStyle(Style style) => StrokeStyle = style;
        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;
        /// <summary>
        /// Text width here is only the character count times TextSize times 0.5, not measured glyph
        /// advances as on Android, so "abc" at size 20 gives 30.
        /// </summary>
        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.5f;
        /// <summary>
        /// The bounds are a fixed box from -TextSize up to the baseline, as wide as MeasureText
        /// gives, not the real ink extent of the glyphs.
        /// </summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds) => bounds.Set(0, (int)-TextSize, (int)MeasureText(text.Substring(start, end - start)), 0);

        public enum Style { Fill = 0, Stroke = 1, FillAndStroke = 2 }
        public enum Cap { Butt = 0, Round = 1, Square = 2 }
        public enum Join { Miter = 0, Round = 1, Bevel = 2 }

        public bool Dither { get; set; }
        public Join StrokeJoin { get; set; }
        public Cap StrokeCap { get; set; }
    }

    [Flags]
    public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4, UnderlineText = 8, StrikeThruText = 16 }

    /// <summary>
    /// Every Path method here records nothing, so a path stays empty whatever is added to it,
    /// unlike Android.
    /// </summary>
    public class Path : Java.Lang.Object
    {
        public void MoveTo(float x, float y) { }
        public void LineTo(float x, float y) { }
        public void QuadTo(float x1, float y1, float x2, float y2) { }
        public void Reset() { }
        public void Close() { }
        public void AddRoundRect(RectF rect, float[] radii, Direction dir) { }
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) { }
        public enum Direction { Cw = 0, Ccw = 1 }
    }

    /// <summary>A 3x3 affine matrix, row-major as Android keeps it.</summary>
    public class Matrix : Java.Lang.Object
    {
        public const int MscaleX = 0, MskewX = 1, MtransX = 2, MskewY = 3, MscaleY = 4, MtransY = 5;
        readonly float[] values = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        public void SetScale(float sx, float sy) { Reset(); values[MscaleX] = sx; values[MscaleY] = sy; }
        public void Set(Matrix src) => Array.Copy(src.values, values, 9);
        public void GetValues(float[] dest) => Array.Copy(values, dest, 9);
        public void Reset() { Array.Clear(values); values[0] = values[4] = values[8] = 1; }
        /// <summary>
        /// Rotate, scale and translate calls return true but leave the values untouched, while
        /// Android's matrix composes them.
        /// </summary>
        public bool PostRotate(float degrees) => true;
        public bool PostScale(float sx, float sy) => true;
        public bool PostTranslate(float dx, float dy) => true;
        public bool PreScale(float sx, float sy) => true;
        public void SetRotate(float degrees) { }

        public enum ScaleToFit { Fill = 0, Start = 1, Center = 2, End = 3 }

        /// <summary>Maps src onto dst: scaled to fill, or uniformly to fit at the start, centre or end.</summary>
        public bool SetRectToRect(RectF src, RectF dst, ScaleToFit stf)
        {
            Reset();
            if (src.Width() <= 0 || src.Height() <= 0) return false;
            float sx = dst.Width() / src.Width(), sy = dst.Height() / src.Height(), tx = 0, ty = 0;
            if (stf != ScaleToFit.Fill)
            {
                sx = sy = Math.Min(sx, sy);
                float diffX = dst.Width() - src.Width() * sx, diffY = dst.Height() - src.Height() * sy;
                if (stf == ScaleToFit.Center) { tx = diffX / 2; ty = diffY / 2; }
                else if (stf == ScaleToFit.End) { tx = diffX; ty = diffY; }
            }
            values[MscaleX] = sx; values[MscaleY] = sy;
            values[MtransX] = dst.Left - src.Left * sx + tx; values[MtransY] = dst.Top - src.Top * sy + ty;
            return true;
        }
    }

    /// <summary>A canvas over a bitmap or a view; drawing leaves the pixels as they are.</summary>
    public class Canvas : Java.Lang.Object
    {
        public Canvas() { }
        public Canvas(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; private set; }
        public void SetBitmap(Bitmap bitmap) => Bitmap = bitmap;
        public int Width => Bitmap?.Width ?? 0;
        public int Height => Bitmap?.Height ?? 0;
        public void DrawColor(Color color) { }
        public void DrawColor(Color color, PorterDuff.Mode mode) { }
        /// <summary>
        /// All drawing calls are empty here, and Save always returns 0 instead of a save count.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint) { }
        public void DrawPath(Path path, Paint paint) { }
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
        public void DrawRect(Rect rect, Paint paint) { }
        public void DrawRect(RectF rect, Paint paint) { }
        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public void DrawText(string text, float x, float y, Paint paint) { }
        public int Save() => 0;
        public void Restore() { }
        public bool ClipPath(Path path) => true;
        public void Translate(float dx, float dy) { }
        public void Rotate(float degrees) { }
        public void Scale(float sx, float sy) { }
    }

    public static class PorterDuff
    {
        public enum Mode { Clear = 0, Src = 1, Dst = 2, SrcOver = 3, SrcIn = 5, SrcAtop = 9, Multiply = 14, Lighten = 17 }
    }

    public class PorterDuffXfermode : Java.Lang.Object
    {
        public PorterDuffXfermode(PorterDuff.Mode mode) { Mode = mode; }
        public PorterDuff.Mode Mode { get; }
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        /// <summary>
        /// The colour and mode are dropped in this stub, while Android's filter keeps both.
        /// </summary>
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { }
    }

    public class ColorFilter : Java.Lang.Object { }

    /// <summary>A bitmap as ARGB pixels; files and streams go through SkiaSharp's codecs.</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        int[] pixels;
        Bitmap(int width, int height, Config config) { Width = width; Height = height; GetConfig = config; pixels = new int[width * height]; }
        public int Width { get; }
        public int Height { get; }
        public Config GetConfig { get; }
        public bool IsRecycled { get; private set; }
        /// <summary>
        /// This is always four bytes a pixel, even for Rgb565 or Alpha8, which take fewer on
        /// Android.
        /// </summary>
        public int ByteCount => Width * Height * 4;
        /// <summary>
        /// There is no range check beyond the array, so an x past the width reads the next row, and
        /// a recycled bitmap stays readable, whereas Android throws in both cases.
        /// </summary>
        public int GetPixel(int x, int y) => pixels[y * Width + x];
        public void SetPixel(int x, int y, int color) => pixels[y * Width + x] = color;
        public void GetPixels(int[] dest, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++) Array.Copy(pixels, (y + row) * Width + x, dest, offset + row * stride, width);
        }
        public void SetPixels(int[] src, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++) Array.Copy(src, offset + row * stride, pixels, (y + row) * Width + x, width);
        }
        public void Recycle() { IsRecycled = true; }
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, config);
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            var b = new Bitmap(width, height, source.GetConfig);
            var row = new int[width];
            for (var r = 0; r < height; r++) { source.GetPixels(row, 0, width, x, y + r, width, 1); b.SetPixels(row, 0, width, 0, r, width, 1); }
            return b;
        }
        /// <summary>
        /// The matrix and the filter flag are ignored here, so this gives an unscaled copy of the
        /// region.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) => CreateBitmap(source, x, y, width, height);
        /// <summary>
        /// Sampling is always nearest-pixel, whatever filter says: shrinking a width of 4 to 2
        /// takes source columns 0 and 2.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var b = new Bitmap(dstWidth, dstHeight, src.GetConfig);
            for (var y = 0; y < dstHeight; y++)
                for (var x = 0; x < dstWidth; x++)
                    b.pixels[y * dstWidth + x] = src.pixels[(y * src.Height / dstHeight) * src.Width + x * src.Width / dstWidth];
            return b;
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var sk = ToSkia();
            using var image = SkiaSharp.SKImage.FromBitmap(sk);
            using var data = image.Encode(format == CompressFormat.Png ? SkiaSharp.SKEncodedImageFormat.Png : format == CompressFormat.Webp ? SkiaSharp.SKEncodedImageFormat.Webp : SkiaSharp.SKEncodedImageFormat.Jpeg, quality);
            if (data == null) return false;
            data.SaveTo(stream);
            return true;
        }

        SkiaSharp.SKBitmap ToSkia()
        {
            var sk = new SkiaSharp.SKBitmap(Width, Height, SkiaSharp.SKColorType.Bgra8888, SkiaSharp.SKAlphaType.Unpremul);
            for (var y = 0; y < Height; y++)
                for (var x = 0; x < Width; x++)
                    sk.SetPixel(x, y, new SkiaSharp.SKColor(unchecked((uint)pixels[y * Width + x])));
            return sk;
        }

        internal static Bitmap FromSkia(SkiaSharp.SKBitmap sk)
        {
            if (sk == null) return null;
            var b = new Bitmap(sk.Width, sk.Height, Config.Argb8888);
            for (var y = 0; y < sk.Height; y++)
                for (var x = 0; x < sk.Width; x++)
                    b.pixels[y * sk.Width + x] = unchecked((int)(uint)sk.GetPixel(x, y));
            return b;
        }

        public sealed class Config : Java.Lang.Object
        {
            Config(string name) { Name = name; }
            public string Name { get; }
            public static Config Argb8888 { get; } = new Config("ARGB_8888");
            public static Config Rgb565 { get; } = new Config("RGB_565");
            public static Config Alpha8 { get; } = new Config("ALPHA_8");
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat(string name) { Name = name; }
            public string Name { get; }
            public static CompressFormat Jpeg { get; } = new CompressFormat("JPEG");
            public static CompressFormat Png { get; } = new CompressFormat("PNG");
            public static CompressFormat Webp { get; } = new CompressFormat("WEBP");
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeStream(Stream stream) => Bitmap.FromSkia(SkiaSharp.SKBitmap.Decode(stream));
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts) => Decode(() => SkiaSharp.SKBitmap.Decode(stream), opts);
        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? Bitmap.FromSkia(SkiaSharp.SKBitmap.Decode(pathName)) : null;
        public static Bitmap DecodeFile(string pathName, Options opts) => File.Exists(pathName) ? Decode(() => SkiaSharp.SKBitmap.Decode(pathName), opts) : null;
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Bitmap.FromSkia(SkiaSharp.SKBitmap.Decode(new ReadOnlySpan<byte>(data, offset, length)));
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) => Decode(() => SkiaSharp.SKBitmap.Decode(new ReadOnlySpan<byte>(data, offset, length)), opts);
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => DecodeFile(Android.Content.Res.PackagedResources.DrawableFile(id));
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts) => DecodeFile(Android.Content.Res.PackagedResources.DrawableFile(id), opts);

        static Bitmap Decode(Func<SkiaSharp.SKBitmap> decode, Options opts)
        {
            using var sk = decode();
            if (sk == null) return null;
            if (opts != null)
            {
                // Android reports the unscaled size when only bounds are decoded and rounds
                // InSampleSize down to a power of two; here the size is divided even for bounds,
                // and any sample size is used as given.
                opts.OutWidth = sk.Width / Math.Max(1, opts.InSampleSize);
                opts.OutHeight = sk.Height / Math.Max(1, opts.InSampleSize);
                if (opts.InJustDecodeBounds) return null;
                if (opts.InSampleSize > 1)
                {
                    using var scaled = sk.Resize(new SkiaSharp.SKImageInfo(opts.OutWidth, opts.OutHeight), SkiaSharp.SKSamplingOptions.Default);
                    return Bitmap.FromSkia(scaled);
                }
            }
            return Bitmap.FromSkia(sk);
        }

        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; } = 1;
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
            public bool InMutable { get; set; }
            public Bitmap.Config InPreferredConfig { get; set; }
            public int InDensity { get; set; }
            public int InTargetDensity { get; set; }
            public int InScreenDensity { get; set; }
            public bool InDither { get; set; }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; private set; } = new Rect();
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public int Alpha { get; set; } = 255;
        public ColorFilter ColorFilter { get; private set; }
        /// <summary>
        /// The stub always calls OnBoundsChange with a fresh Rect, while Android calls it only when
        /// the bounds change.
        /// </summary>
        public void SetBounds(int left, int top, int right, int bottom) { Bounds = new Rect(left, top, right, bottom); OnBoundsChange(Bounds); }
        public void SetColorFilter(ColorFilter filter) => ColorFilter = filter;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public void ClearColorFilter() => ColorFilter = null;
        public void SetTint(int tint) => Tint = tint;
        public int? Tint { get; private set; }
        public virtual void Draw(Canvas canvas) { }
        public Drawable Mutate() => this;

        protected virtual void OnBoundsChange(Rect bounds) { }
        public ICallback Callback { get; private set; }
        public void SetCallback(ICallback callback) => Callback = callback;
        public static Drawable CreateFromStream(System.IO.Stream stream, string srcName)
        {
            var bitmap = BitmapFactory.DecodeStream(stream);
            return bitmap == null ? null : new BitmapDrawable(bitmap);
        }

        public interface ICallback : Android.Runtime.IJavaObject
        {
            void InvalidateDrawable(Drawable who);
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    public enum GradientType { LinearGradient = 0, RadialGradient = 1, SweepGradient = 2 }

    public class GradientDrawable : Drawable
    {
        public GradientDrawable() { }
        public GradientDrawable(Orientation orientation, int[] colors) { GradientOrientation = orientation; Colors = colors; }
        public Orientation GradientOrientation { get; }
        public int[] Colors { get; private set; }
        public float CornerRadius { get; private set; }
        public float[] CornerRadii { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public Color FillColor { get; private set; }
        public ShapeType Shape { get; private set; }
        public void SetColor(int argb) => FillColor = new Color(argb);
        public GradientType GradientType { get; private set; }
        public void SetGradientType(GradientType gradientType) => GradientType = gradientType;
        public void SetColor(Color color) => FillColor = color;
        public void SetColors(int[] colors) => Colors = colors;
        public void SetCornerRadius(float radius) => CornerRadius = radius;
        public void SetCornerRadii(float[] radii) => CornerRadii = radii;
        public void SetStroke(int width, Color color) { StrokeWidth = width; StrokeColor = color; }
        public void SetStroke(int width, int color) { StrokeWidth = width; StrokeColor = new Color(color); }
        public void SetShape(ShapeType shape) => Shape = shape;

        public enum Orientation { TopBottom, TrBl, RightLeft, BrTl, BottomTop, BlTr, LeftRight, TlBr }
    }

    public enum ShapeType { Rectangle = 0, Oval = 1, Line = 2, Ring = 3 }

    public class StateListDrawable : Drawable
    {
        /// <summary>
        /// States and drawables given here are not kept.
        /// </summary>
        public void AddState(int[] stateSet, Drawable drawable) { }
    }

    public class LayerDrawable : Drawable
    {
        public LayerDrawable(Drawable[] layers) { Layers = layers; }
        public Drawable[] Layers { get; }
    }

    public class AnimationDrawable : Drawable
    {
        readonly System.Collections.Generic.List<(Drawable frame, int duration)> frames = new System.Collections.Generic.List<(Drawable, int)>();
        public bool OneShot { get; set; }
        public bool IsRunning { get; private set; }
        public int NumberOfFrames => frames.Count;
        public void AddFrame(Drawable frame, int duration) => frames.Add((frame, duration));
        public Drawable GetFrame(int index) => frames[index].frame;
        public int GetDuration(int index) => frames[index].duration;
        /// <summary>
        /// Start only sets the flag, and frames never advance on their own.
        /// </summary>
        public void Start() => IsRunning = true;
        public void Stop() => IsRunning = false;

        public int CurrentFrame { get; private set; }
        public bool SelectDrawable(int index) { if (index < 0 || index >= frames.Count) return false; CurrentFrame = index; return true; }
    }
}
