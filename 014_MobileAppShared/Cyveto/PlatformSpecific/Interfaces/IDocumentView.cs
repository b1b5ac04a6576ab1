namespace MobileApp.Shared.PlatformSpecific.Interfaces
{
    /// <summary>
    /// A platform document viewer; without one the page shows the file in its own browser.
    /// </summary>
    public interface IDocumentView
    {
        void DocumentView(string pathToFile, string title);
    }
}
