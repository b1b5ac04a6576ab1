/*
 * Lets the Android print framework print a PDF given as a stream. The bytes are buffered at
 * construction, and the layout step describes a single document named after the file. The write
 * step copies the buffered bytes unchanged to the print destination.
 */
using System;
using System.IO;
using Android.OS;
using Android.Print;

namespace DrameLix.Platforms.Android.Print;

public class AndroidPdfPrintDocumentAdapter : PrintDocumentAdapter
{
    private readonly MemoryStream _pdfStream;
    private readonly string _fileName;

    public AndroidPdfPrintDocumentAdapter(Stream pdfStream, string fileName)
    {
        // Create a MemoryStream to avoid pdfStream disposal
        _pdfStream = new MemoryStream();
        // Copies from the source stream's current position; the source is neither rewound nor
        // closed here.
        pdfStream.CopyTo(_pdfStream);
            
        _fileName = fileName;
    }

    public override void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes,
        CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras)
    {
        if (cancellationSignal!.IsCanceled)
        {
            callback.OnLayoutCancelled();
            return;
        }

        PrintDocumentInfo info = new PrintDocumentInfo.Builder(_fileName)
            .SetContentType(PrintContentType.Document)
            .Build();
        // True reports that the layout changed, so the framework goes on to ask for the content to
        // be written.
        callback.OnLayoutFinished(info, true);
    }

    public override void OnWrite(PageRange[] pages, ParcelFileDescriptor destination,
        CancellationSignal cancellationSignal, WriteResultCallback callback)
    {
        global::Android.Runtime.OutputStreamInvoker out_ = new global::Android.Runtime.OutputStreamInvoker(new Java.IO.FileOutputStream(destination!.FileDescriptor));
        byte[] bytes = _pdfStream.ToArray();
        _pdfStream.Close();
        out_.Write(bytes, 0, bytes.Length);
        // All pages are reported as written, whatever ranges were requested, because the PDF is
        // passed through whole.
        callback!.OnWriteFinished(new[] { PageRange.AllPages });
        out_.Close();
    }
}
