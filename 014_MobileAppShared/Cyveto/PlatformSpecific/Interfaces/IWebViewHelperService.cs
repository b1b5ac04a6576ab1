namespace MobileApp.Shared.PlatformSpecific.Interfaces
{
    /// <summary>
    /// Platform web view housekeeping; Clear drops the web view's cookies and cache so a web
    /// session does not outlive the page.
    /// </summary>
    public interface IWebViewHelperService
    {
        void Clear();
    }
}
