/*
 * Colour labels numbered by position, from Red = 0 to Finish = 6, so inserting a member shifts the
 * values of all later ones.
 */
namespace Domain.Enums
{
    public enum TaskColor
    {
        Red,
        Orange,
        Yellow,
        Green,
        Blue,
        Gray,
        Finish
    }
}
