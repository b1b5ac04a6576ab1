/*
 * Lists five image placements: to the left, on top, to the right, on the bottom or centered.
 */
namespace MobileApp
{
    public enum ImageOrientation
    {
        ImageToLeft,
        ImageOnTop,
        ImageToRight,
        ImageOnBottom,
        ImageCentered
    }
}
