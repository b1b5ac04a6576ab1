// Stand-in for Mono.Android's Html: HTML turned into its text (tags dropped, line and paragraph breaks kept,
// entities decoded); the styles are not kept.
using System.Text.RegularExpressions;

namespace Android.Text
{
    public static class Html
    {
        public static ISpanned FromHtml(string source)
        {
            var text = Regex.Replace(source ?? string.Empty, @"<\s*br\s*/?\s*>|</\s*(p|div|li|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", string.Empty);
            return new SpannedString(System.Net.WebUtility.HtmlDecode(text).Trim('\n'));
        }
    }

    public class SpannedString : Java.Lang.Object, ISpanned
    {
        readonly string text;
        public SpannedString(string text) { this.text = text; }
        public override string ToString() => text;
    }
}

namespace Android.Media
{
    public enum Orientation { Undefined = 0, Normal = 1, FlipHorizontal = 2, Rotate180 = 3, FlipVertical = 4, Transpose = 5, Rotate90 = 6, Transverse = 7, Rotate270 = 8 }

    /// <summary>The EXIF tags of a JPEG file; the orientation as the picture's codec reads it.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        readonly string path;

        public ExifInterface(string filename) { path = filename; }

        public int GetAttributeInt(string tag, int defaultValue)
        {
            if (tag != TagOrientation || !System.IO.File.Exists(path)) return defaultValue;
            using var codec = SkiaSharp.SKCodec.Create(path);
            return codec == null ? defaultValue : (int)codec.EncodedOrigin;
        }
    }
}
