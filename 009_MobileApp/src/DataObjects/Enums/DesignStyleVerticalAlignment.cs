/*
 * Vertical alignment; Top is zero and so is the value a missing JSON key leaves.
 */
namespace MobileApp.DataObjects.Enums
{
    public enum DesignStyleVerticalAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2
    }
}
