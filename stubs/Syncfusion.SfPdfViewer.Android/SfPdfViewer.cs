// Stand-in for Syncfusion.SfPdfViewer.Android: the viewer keeps the bytes of the document it loads and counts
// its pages (the PDF page objects); nothing is rendered.
using System.IO;
using System.Text.RegularExpressions;
using Android.Content;

namespace Syncfusion.SfPdfViewer.Android
{
    public enum PageViewMode { Continuous = 0, PageByPage = 1 }

    public class Toolbar : Java.Lang.Object
    {
        public bool Enabled { get; set; } = true;
    }

    public class SfPdfViewer : global::Android.Widget.FrameLayout
    {
        public SfPdfViewer(Context context) : base(context) { }

        public Toolbar Toolbar { get; } = new Toolbar();
        public PageViewMode PageViewMode { get; set; }
        public byte[] Document { get; private set; }
        public int PageCount { get; private set; }

        public void LoadDocument(Stream stream)
        {
            using var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            Document = buffer.ToArray();
            PageCount = Regex.Matches(System.Text.Encoding.Latin1.GetString(Document), @"/Type\s*/Page(?!s)").Count;
        }

        public void Unload()
        {
            Document = null;
            PageCount = 0;
        }
    }
}
