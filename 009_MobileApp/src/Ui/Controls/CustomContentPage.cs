using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// Base of the engine's content pages (ContentPageExtended); the platform renderers key on it.
    /// </summary>
    public class CustomContentPage : ContentPage
    {
    }
}
