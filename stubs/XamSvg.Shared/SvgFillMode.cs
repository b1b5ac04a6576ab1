// Stand-in for XamSvg.Shared (XamSvg.XamForms package): how an svg fills its view.
namespace XamSvg.Shared.Cross
{
    public enum SvgFillMode
    {
        Fill,
        AspectFit,
        AspectFill,
        Original
    }
}
