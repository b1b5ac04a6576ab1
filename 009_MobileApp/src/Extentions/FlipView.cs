/*
 * Declares a two-sided flip state and a horizontal or vertical rotation direction.
 */
namespace MobileApp.Extentions
{
    public enum FlipState
    {
        Front, Back
    }

    public enum RotationDirection
    {
        Horizontal, Vertical
    }
}
