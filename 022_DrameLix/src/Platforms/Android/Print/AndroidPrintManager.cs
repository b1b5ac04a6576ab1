using System;
using System.IO;
using System.Net;
using Android.Content;
using Android.OS;
using Android.Print;
using Android.Webkit;
using DrameLix.Print;

namespace DrameLix.Platforms.Android.Print;

/// <summary>
/// Prints through the system print service; both methods return silently below API 21 (Lollipop).
/// </summary>
public class AndroidPrintManager : IPrintManager
{
    private readonly Context _context;

    private WebView _webView;

    public bool IsSystemSupported => Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop;

    private const string HTML_PRINT_TEMPLATE = "<html><head></head><body>{0}</body></html>";

    public AndroidPrintManager(Context context)
    {
        _context = context;
    }

    public void PrintText(string text, string fileName)
    {
        if (!IsSystemSupported)
            return;

        WebView webView = new WebView(_context);
        // The page is printed once it has finished loading; until then the WebView is kept here.
        webView.SetWebViewClient(new PageFinishedClient(view =>
        {
            PrintDocumentAdapter printAdapter = view.CreatePrintDocumentAdapter(fileName);

            PrintManager manager = (PrintManager)_context.GetSystemService(Context.PrintService);
            manager.Print("print@app.example", printAdapter, null);
            _webView = null;
        }));
        _webView = webView;
        // The text is HTML-encoded so markup characters print as written, e.g. "<b>" appears
        // literally instead of starting bold text; loaded with a base URL, not as a data URL, so
        // a '#' (as in "&#39;") does not start a fragment that cuts the text off.
        webView.LoadDataWithBaseURL(null, System.String.Format(HTML_PRINT_TEMPLATE, WebUtility.HtmlEncode(text)),
            "text/html", "UTF-8", null);
    }

    public void PrintPdf(Stream document, string fileName)
    {
        if (!IsSystemSupported)
            return;

        PrintManager manager = (PrintManager)_context.GetSystemService(Context.PrintService);

        // The adapter copies the document at once, so the caller's stream may be disposed after
        // this call.
        AndroidPdfPrintDocumentAdapter printAdapter = new AndroidPdfPrintDocumentAdapter(document, fileName);

        manager.Print("print@app.example", printAdapter, null);
    }

    private class PageFinishedClient : WebViewClient
    {
        private readonly Action<WebView> _onPageFinished;

        public PageFinishedClient(Action<WebView> onPageFinished)
        {
            _onPageFinished = onPageFinished;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            _onPageFinished(view);
        }
    }
}
