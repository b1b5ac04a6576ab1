using Android.Content;
using Android.Webkit;
using MobileApp.Platforms.Android.Controls;
using MobileApp.PlatformControls;
using AWebView = Android.Webkit.WebView;

namespace MobileApp.Platforms.Android.Handlers;

/// <summary>
/// The Android view of PdfWebView (PdfWebViewHandler): a web view opening the PDF at NativeUri.
/// </summary>
public class PdfWebViewAndroid : AWebView
{
    private IPdfWebView virtualView;

    private string nativeUri;

    public PdfWebViewAndroid(Context context)
        : base(context)
    {
        this.Settings.JavaScriptEnabled = true;
        this.Settings.AllowFileAccess = true;
        this.SetWebViewClient(new SSLTolerantWebViewClient());
    }

    /// <summary>
    /// The address of the PDF: set, the view opens it.
    /// </summary>
    public string NativeUri
    {
        get => this.nativeUri;
        set
        {
            this.nativeUri = value;
            if (!string.IsNullOrEmpty(value))
            {
                this.LoadUrl(value);
            }
        }
    }

    public void SetVirtualView(IPdfWebView view) => this.virtualView = view;

    public void UpdateValue(PdfWebViewAndroid platformView, string property)
    {
        if (property == nameof(IPdfWebView.Uri) && this.virtualView != null && this.virtualView.Uri != this.nativeUri)
        {
            platformView.NativeUri = this.virtualView.Uri;
        }
    }
}

/// <summary>
/// The Android view of PlatformWebView (PlatformWebViewHandler): a web view that asks the MAUI view before it
/// follows an address (CheckRequestFeedback) and tells it the content's height once a page is loaded.
/// </summary>
public class PlatformWebViewAndroid : AWebView, IPlatformWebViewAndroidCallback
{
    public PlatformWebViewAndroid(Context context)
        : base(context)
    {
        this.Settings.JavaScriptEnabled = true;
        this.Settings.DomStorageEnabled = true;
        this.SetWebViewClient(new PlatformWebViewClient(this));
    }

    public IPlatformWebView VirtualView { get; set; }

    public void OnLoadFinished()
    {
        if (this.VirtualView != null)
        {
            this.VirtualView.ContentHeight = this.ContentHeight;
            this.VirtualView.OnLoadFinished();
        }
    }

    private sealed class PlatformWebViewClient : SSLTolerantWebViewClient
    {
        private readonly PlatformWebViewAndroid owner;

        public PlatformWebViewClient(PlatformWebViewAndroid owner)
        {
            this.owner = owner;
        }

        public override bool ShouldOverrideUrlLoading(AWebView view, IWebResourceRequest request)
        {
            var url = request?.Url?.ToString();
            if (url != null && this.owner.VirtualView?.CheckRequestFeedback?.Invoke(url) == true)
            {
                return true;
            }

            return base.ShouldOverrideUrlLoading(view, request);
        }

        public override void OnPageFinished(AWebView view, string url)
        {
            base.OnPageFinished(view, url);
            this.owner.OnLoadFinished();
        }
    }
}

/// <summary>
/// The Android view of SampleView (SampleViewHandler): a text view showing its text.
/// </summary>
public class SampleViewAndroid : global::Android.Widget.TextView
{
    public SampleViewAndroid(Context context)
        : base(context)
    {
    }
}
