/*
 * Internal subclass of PancakeView that adds no members of its own.
 */
namespace MobileApp.Controls
{
    class PancakeFrame : Xamarin.Forms.PancakeView.PancakeView 
    {
    }
}
