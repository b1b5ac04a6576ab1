/*
 * Web view contract loading from a URI, a WebViewSource or raw content, with swipe, navigation and
 * load-finished callbacks and a link to its ContentPageExtended.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Ui.Pages;

namespace MobileApp.PlatformControls;

public interface IPlatformWebView : IView
{
    /// <summary>
    /// Decides for each URL whether the app captures the request.
    /// </summary>
    CheckRequest CheckRequestFeedback { get; set; }

    Uri Uri { get; set; }

    WebViewSource Source { get; set; }

    string BaseServerUrl { get; set; }

    bool Active { get; set; }

    bool ExternalSite { get; set; }

    int ContentHeight { get; set; }

    void LoadFromContent(string contentFullName);

    void LoadContent(string content);

    void Refresh();

    void OnLoadFinished();

    void OnLeftSwipe();

    void OnRightSwipe();

    void OnNavigating(Uri uri);

    bool ScrollEnabled { get; set; }

    ContentPageExtended Page { get; set; }
}
