/*
 * Lists four tooltip placements: top, bottom, left and right.
 */
namespace MobileApp.Effects
{
    public enum TooltipPosition
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
