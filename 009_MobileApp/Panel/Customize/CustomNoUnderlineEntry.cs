using Xamarin.Forms;

namespace MobileApp.Customize
{
    /// <summary>
    /// An entry drawn without the platform's underline (the platform renderer's part); here a plain entry.
    /// </summary>
    public class CustomNoUnderlineEntry : Entry
    {
    }
}
