/*
 * View contract with settable text content and a method to clear it.
 */
using Microsoft.Maui;


namespace MobileApp.PlatformControls;
public interface ISampleView : IView
{
    string TextContent { get; set; }

    void Clear();
}
