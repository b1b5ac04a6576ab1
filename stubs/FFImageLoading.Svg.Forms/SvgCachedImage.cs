// Stand-in for Xamarin.FFImageLoading.Svg.Forms (assembly FFImageLoading.Svg.Forms): the SVG image view. It is the
// cached image of FFImageLoading.Forms with an SVG source (nothing is rasterised here).
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }
}
