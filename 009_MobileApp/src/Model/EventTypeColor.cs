/*
 * Holds a type code with two color strings as public fields.
 */
namespace MobileApp.Model
{
    public class EventTypeColor
    {
        public int TypeCode;
        public string Color;
        public string TextColor;
    }
}
