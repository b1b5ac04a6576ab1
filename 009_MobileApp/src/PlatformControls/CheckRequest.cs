namespace MobileApp.PlatformControls;

/// <summary>
/// Get feedback to know if the request sent to webview must be traited by application (the default) or not (ie scheme)
/// </summary>
/// <param name="url">Requested URL</param>
/// <returns>If true, the request is caltured by application. Return false when request must not be captured</returns>
public delegate bool CheckRequest(string url);
