// Stands in for the SkiaSharp.Extended.Svg package: an SVG document loaded into a SkiaSharp picture, handed on to
// the served Svg.Skia library, which does that work.
using System.IO;
using SkiaSharp;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        readonly global::Svg.Skia.SKSvg svg = new global::Svg.Skia.SKSvg();

        public SKPicture Picture => svg.Picture;

        // The drawing's box (the picture's bounds).
        public SKRect ViewBox => svg.Picture?.CullRect ?? SKRect.Empty;

        public SKPicture Load(Stream stream) => svg.Load(stream);
    }
}
