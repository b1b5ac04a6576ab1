using System.IO;
using MobileApp.Shared.PlatformSpecific.Interfaces;

namespace Cyveto
{
    /// <summary>
    /// The platform's document viewer: the console device has no PDF viewer, so it shows the file it would open.
    /// </summary>
    public class DocumentViewer : IDocumentView
    {
        public void DocumentView(string pathToFile, string title) =>
            FormsDevice.Screen.Print($"[document] {title}: {pathToFile} ({new FileInfo(pathToFile).Length} bytes)");
    }
}
