/*
 * View contract exposing a string URI for a PDF web view.
 */
using Microsoft.Maui;

namespace MobileApp.PlatformControls;

public interface IPdfWebView : IView
{
    string Uri { get; set; }

}
