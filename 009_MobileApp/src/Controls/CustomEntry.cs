/*
 * Subclass of Entry that declares no members of its own.
 */
using Xamarin.Forms;

namespace MobileApp.Controls
{
    public class CustomEntry : Entry
    {

    }
}
