// Stands in for the Syncfusion.Maui.PdfViewer package: the app imports its namespace and calls nothing of it; the viewer
// control is here without members, so the namespace exists.
namespace Syncfusion.Maui.PdfViewer
{
    public class SfPdfViewer : Microsoft.Maui.Controls.View
    {
    }
}
