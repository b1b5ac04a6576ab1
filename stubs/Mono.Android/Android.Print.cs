// Stand-in for Mono.Android's Android.Print namespace: the print service of the stand-in device lays out and
// writes each job through its adapter into a PDF file under the app's "print" folder (no printer is rebuilt).
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Print
{
    public class PrintAttributes : Java.Lang.Object
    {
    }

    public sealed class PageRange : Java.Lang.Object
    {
        public PageRange(int start, int end) { Start = start; End = end; }
        public int Start { get; }
        public int End { get; }
        public static PageRange AllPages { get; } = new PageRange(0, int.MaxValue);
    }

    public enum PrintContentType { Document = 0, Photo = 1, Unknown = -1 }

    public sealed class PrintDocumentInfo : Java.Lang.Object
    {
        PrintDocumentInfo(string name) { Name = name; }
        public string Name { get; }
        public PrintContentType ContentType { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly PrintDocumentInfo info;
            public Builder(string name) { info = new PrintDocumentInfo(name); }
            public Builder SetContentType(PrintContentType type) { info.ContentType = type; return this; }
            public PrintDocumentInfo Build() => info;
        }
    }

    public abstract class PrintDocumentAdapter : Java.Lang.Object
    {
        public virtual void OnStart() { }
        public virtual void OnFinish() { }
        public abstract void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras);
        public abstract void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback);

        public abstract class LayoutResultCallback : Java.Lang.Object
        {
            public virtual void OnLayoutFinished(PrintDocumentInfo info, bool changed) { }
            public virtual void OnLayoutFailed(Java.Lang.ICharSequence error) { }
            public virtual void OnLayoutCancelled() { }
        }

        public abstract class WriteResultCallback : Java.Lang.Object
        {
            public virtual void OnWriteFinished(PageRange[] pages) { }
            public virtual void OnWriteFailed(Java.Lang.ICharSequence error) { }
            public virtual void OnWriteCancelled() { }
        }
    }

    public sealed class PrintJob : Java.Lang.Object
    {
        internal PrintJob(string name, string path, bool completed) { Name = name; Path = path; IsCompleted = completed; }
        public string Name { get; }
        /// <summary>The file the job was written to.</summary>
        public string Path { get; }
        public bool IsCompleted { get; }
    }

    public class PrintManager : Java.Lang.Object
    {
        public List<PrintJob> PrintJobs { get; } = new List<PrintJob>();

        public PrintJob Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes)
        {
            var layout = new Layout();
            documentAdapter.OnStart();
            documentAdapter.OnLayout(null, attributes ?? new PrintAttributes(), new CancellationSignal(), layout, new Bundle());
            var folder = Java.IO.File.InAppData("print");
            var path = System.IO.Path.Combine(folder.Path, (layout.Info?.Name ?? "document") + "-" + PrintJobs.Count + ".pdf");
            var write = new Write();
            if (layout.Info != null)
            {
                // The real PrintManager hands the job to the system print dialog and calls the
                // adapter later, asynchronously; here OnStart, OnLayout, OnWrite and OnFinish all
                // run at once on the caller's thread, and OnWrite runs only if OnLayoutFinished
                // was called during OnLayout.
                documentAdapter.OnWrite(new[] { PageRange.AllPages }, ParcelFileDescriptor.Open(new Java.IO.File(path), ParcelFileMode.WriteOnly), new CancellationSignal(), write);
            }
            documentAdapter.OnFinish();
            var job = new PrintJob(printJobName, path, write.Done);
            PrintJobs.Add(job);
            return job;
        }

        sealed class Layout : PrintDocumentAdapter.LayoutResultCallback
        {
            public PrintDocumentInfo Info;
            public override void OnLayoutFinished(PrintDocumentInfo info, bool changed) => Info = info;
        }

        sealed class Write : PrintDocumentAdapter.WriteResultCallback
        {
            public bool Done;
            public override void OnWriteFinished(PageRange[] pages) => Done = true;
        }
    }
}

namespace Android.Graphics.Pdf
{
    public enum PdfRenderMode { ForDisplay = 1, ForPrint = 2 }

    /// <summary>
    /// Opens a PDF file's pages: the page count and each page's size come from the file's page objects and
    /// their MediaBox; rendering leaves the bitmap as it is (no PDF rasterizer is rebuilt).
    /// </summary>
    public sealed class PdfRenderer : Java.Lang.Object
    {
        static readonly System.Text.RegularExpressions.Regex PageObject = new System.Text.RegularExpressions.Regex(@"/Type\s*/Page(?![s\w])");
        static readonly System.Text.RegularExpressions.Regex MediaBox = new System.Text.RegularExpressions.Regex(@"/MediaBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");
        readonly System.Collections.Generic.List<(int width, int height)> pages = new System.Collections.Generic.List<(int, int)>();
        bool pageOpen;

        public PdfRenderer(Android.OS.ParcelFileDescriptor input)
        {
            var text = System.Text.Encoding.Latin1.GetString(System.IO.File.ReadAllBytes(input.Path));
            if (!text.StartsWith("%PDF")) throw new Java.IO.IOException("file not in PDF format or corrupted");
            var box = MediaBox.Match(text);
            // Every page gets the size of the first MediaBox found in the file, or 612 by 792 when
            // there is none; for example, "/MediaBox [0 0 595 842]" makes all pages 595 by 842. A
            // real renderer reads each page's own box.
            var size = box.Success
                ? ((int)(double.Parse(box.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture) - double.Parse(box.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)),
                   (int)(double.Parse(box.Groups[4].Value, System.Globalization.CultureInfo.InvariantCulture) - double.Parse(box.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture)))
                : (612, 792);
            foreach (System.Text.RegularExpressions.Match m in PageObject.Matches(text)) pages.Add(size);
        }

        public int PageCount => pages.Count;

        public Page OpenPage(int index)
        {
            if (pageOpen) throw new Java.Lang.IllegalStateException("Current page not closed");
            if (index < 0 || index >= pages.Count) throw new Java.Lang.IllegalArgumentException("Invalid page index");
            pageOpen = true;
            return new Page(this, index, pages[index].width, pages[index].height);
        }

        /// <summary>
        /// Does nothing, so pages can still be opened after it; the real renderer throws
        /// IllegalStateException once closed.
        /// </summary>
        public void Close() { }

        public sealed class Page : Java.Lang.Object
        {
            readonly PdfRenderer owner;
            internal Page(PdfRenderer owner, int index, int width, int height) { this.owner = owner; Index = index; Width = width; Height = height; }
            public int Index { get; }
            public int Width { get; }
            public int Height { get; }
            public void Render(Bitmap destination, Rect destClip, Matrix transform, PdfRenderMode renderMode) { }
            public void Close() => owner.pageOpen = false;
        }
    }
}
