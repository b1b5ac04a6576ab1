/*
 * Element subtype with no members of its own; only the class itself tells it apart.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementContainer : ElementBase
    {
    }
}
