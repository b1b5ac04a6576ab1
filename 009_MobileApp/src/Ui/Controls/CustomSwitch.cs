using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// The engine's switch (drawn by the platform renderers in the engine's colours).
    /// </summary>
    public class CustomSwitch : Switch
    {
    }
}
