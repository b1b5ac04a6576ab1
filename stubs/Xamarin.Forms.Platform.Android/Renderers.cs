// Stand-in for Xamarin.Forms.Platform.Android's renderer bases and the stock renderers the heads derive from:
// a renderer is a view group holding its Forms element and native control, told of element changes.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }
        global::Android.Views.View View { get; }
        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Widget.FrameLayout, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public global::Android.Views.View View => this;

        public void SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChangedHandler;
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChangedHandler;
                Platform.SetRenderer(element, this);
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        void OnElementPropertyChangedHandler(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        protected virtual void UpdateBackgroundColor() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null) Element.PropertyChanged -= OnElementPropertyChangedHandler;
            base.Dispose(disposing);
        }

        public global::Android.Views.ViewGroup ViewGroup => this;

        /// <summary>
        /// Stored but never read here; Forms uses it to create renderers for the element's children
        /// automatically.
        /// </summary>
        protected bool AutoPackage { get; set; } = true;

        /// <summary>The size the native view measures at under the given measure specs.</summary>
        public virtual SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint)
        {
            Measure(widthConstraint, heightConstraint);
            return new SizeRequest(new Size(MeasuredWidth, MeasuredHeight), new Size(MinimumWidth, MinimumHeight));
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : Xamarin.Forms.View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            if (control != null && control.Parent == null) AddView(control);
        }

        protected virtual TNativeView CreateNativeControl() => null;

        protected ViewRenderer() : base(Xamarin.Forms.Forms.Context) { }
    }

    public class ViewRenderer : ViewRenderer<Xamarin.Forms.View, global::Android.Views.View>
    {
        public ViewRenderer(Context context) : base(context) { }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context) { }
    }

    /// <summary>A stock renderer that makes its native control when its element arrives.</summary>
    public abstract class StockRenderer<TView, TNativeView> : ViewRenderer<TView, TNativeView> where TView : Xamarin.Forms.View where TNativeView : global::Android.Views.View
    {
        protected StockRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(CreateNativeControl());
        }
    }

    public class LabelRenderer : StockRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context) { }
        /// <summary>
        /// Only Text reaches the native view, at creation and on TextProperty changes; Forms also
        /// applies color, font, alignment and formatted text.
        /// </summary>
        protected override TextView CreateNativeControl() => new TextView(Context) { Text = Element?.Text };
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName && Control != null) Control.Text = Element.Text;
        }
    }

    public class FormsEditText : EditText
    {
        public FormsEditText(Context context) : base(context) { }
    }

    public class EntryRenderer : StockRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }
        /// <summary>
        /// Text and Placeholder are copied once at creation; later changes and typed text do not
        /// sync either way, unlike Forms.
        /// </summary>
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context) { Text = Element?.Text, Hint = Element?.Placeholder };
        protected EditText EditText => Control;
    }

    public class EditorRenderer : StockRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(Context context) : base(context) { }
        /// <summary>
        /// As with the entry, typing never updates Element.Text here.
        /// </summary>
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context) { Text = Element?.Text };
        protected EditText EditText => Control;
    }

    public class ImageRenderer : StockRenderer<Image, ImageView>
    {
        public ImageRenderer(Context context) : base(context) { }
        /// <summary>
        /// The source is never loaded into the ImageView here, unlike Forms' image renderer.
        /// </summary>
        protected override ImageView CreateNativeControl() => new ImageView(Context);
    }

    public class SwitchRenderer : StockRenderer<Switch, global::Android.Widget.Switch>
    {
        public SwitchRenderer(Context context) : base(context) { }
        /// <summary>
        /// IsToggled is copied once; toggling the native switch does not update the element, unlike
        /// Forms.
        /// </summary>
        protected override global::Android.Widget.Switch CreateNativeControl() => new global::Android.Widget.Switch(Context) { Checked = Element?.IsToggled ?? false };
    }

    public class WebViewRenderer : StockRenderer<Xamarin.Forms.WebView, AWebView>
    {
        public WebViewRenderer(Context context) : base(context) { }
        protected override AWebView CreateNativeControl()
        {
            var webView = new AWebView(Context);
            webView.SetWebViewClient(new FormsWebViewClient(this));
            return webView;
        }

        // The page of an address source is loaded, now and whenever the source changes: Navigating first (a cancel
        // keeps it from loading), then the view's client raises Navigated.
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            // An HtmlWebViewSource is never loaded here; Forms loads its HTML with
            // LoadDataWithBaseURL.
            if (e.NewElement?.Source is UrlWebViewSource source && !SendNavigatingCanceled(source.Url)) Control.LoadUrl(source.Url);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Xamarin.Forms.WebView.SourceProperty.PropertyName && Element.Source is UrlWebViewSource source && !SendNavigatingCanceled(source.Url)) Control.LoadUrl(source.Url);
        }

        // The address last let through Navigating, which the client does not ask again as its page starts.
        internal string UrlLetThrough { get; set; }

        internal bool SendNavigatingCanceled(string url)
        {
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            ((IWebViewController)Element).SendNavigating(args);
            UrlLetThrough = args.Cancel ? null : url;
            return args.Cancel;
        }
    }

    public class PickerRenderer : StockRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context) { }
        /// <summary>
        /// Shows the selected item's text once; no picker dialog opens on tap, unlike Forms.
        /// </summary>
        protected override EditText CreateNativeControl() => new EditText(Context) { Text = Element?.SelectedItem?.ToString() };
    }

    // The renderer's client: a page it did not ask for (a link followed) raises Navigating as it starts (a cancel
    // stops it), each page Navigated once it is finished.
    public class FormsWebViewClient : global::Android.Webkit.WebViewClient
    {
        public FormsWebViewClient(WebViewRenderer renderer) { Renderer = renderer; }
        protected WebViewRenderer Renderer { get; }
        WebNavigationResult navigationResult;

        public override void OnPageStarted(AWebView view, string url, global::Android.Graphics.Bitmap favicon)
        {
            var cancel = url != Renderer.UrlLetThrough && Renderer.SendNavigatingCanceled(url);
            Renderer.UrlLetThrough = null;
            navigationResult = cancel ? WebNavigationResult.Cancel : WebNavigationResult.Success;
            if (cancel) view.StopLoading();
        }

        public override void OnPageFinished(AWebView view, string url) =>
            ((IWebViewController)Renderer.Element).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, navigationResult));

        protected FormsWebViewClient(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class FormsWebChromeClient : global::Android.Webkit.WebChromeClient
    {
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class ViewRenderer<TView, TNativeView> : Xamarin.Forms.Platform.Android.ViewRenderer<TView, TNativeView> where TView : Xamarin.Forms.View where TNativeView : global::Android.Views.View
    {
        public ViewRenderer(Context context) : base(context) { }
    }

    public class PickerRenderer : StockRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context) { }
        protected override EditText CreateNativeControl() => new EditText(Context) { Text = Element?.SelectedItem?.ToString() };
    }

    public class ButtonRenderer : StockRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(Context context) : base(context) { }
        protected override global::Android.Widget.Button CreateNativeControl() => new global::Android.Widget.Button(Context) { Text = Element?.Text };
    }

    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement is INavigationPageController old)
            {
                old.PushRequested -= OnPushRequested;
                old.PopRequested -= OnPopRequested;
            }
            if (e.NewElement is INavigationPageController controller)
            {
                controller.PushRequested += OnPushRequested;
                controller.PopRequested += OnPopRequested;
            }
        }

        void OnPushRequested(object sender, Xamarin.Forms.Internals.NavigationRequestedEventArgs e) => e.Task = OnPushAsync(e.Page, e.Animated);

        void OnPopRequested(object sender, Xamarin.Forms.Internals.NavigationRequestedEventArgs e) => e.Task = OnPopViewAsync(e.Page, e.Animated);

        /// <summary>Shows the pushed page: a fragment transaction takes the page's transition.</summary>
        protected virtual System.Threading.Tasks.Task<bool> OnPushAsync(Page view, bool animated)
        {
            // Only SetupPageTransition runs, on a fresh transaction that is never committed, so
            // the page is not shown and the task is always true; Forms adds the page's fragment
            // and commits.
            SetupPageTransition(new AndroidX.Fragment.App.FragmentTransaction(), true);
            return System.Threading.Tasks.Task.FromResult(true);
        }

        protected virtual System.Threading.Tasks.Task<bool> OnPopViewAsync(Page page, bool animated)
        {
            // As with push, nothing leaves the screen here and the task is always true.
            SetupPageTransition(new AndroidX.Fragment.App.FragmentTransaction(), false);
            return System.Threading.Tasks.Task.FromResult(true);
        }

        protected virtual void SetupPageTransition(AndroidX.Fragment.App.FragmentTransaction transaction, bool isPush) { }
    }

    public class MasterDetailPageRenderer : VisualElementRenderer<FlyoutPage>
    {
        public MasterDetailPageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<FlyoutPage> e)
        {
            base.OnElementChanged(e);
            OnElementChanged(e.OldElement, e.NewElement);
        }

        protected virtual void OnElementChanged(VisualElement oldElement, VisualElement newElement) { }

        /// <summary>The drawer's lock mode (the DrawerLayout lock-mode constants); a locked drawer cannot be swiped.</summary>
        public int DrawerLockMode { get; private set; }

        /// <summary>
        /// Only records the mode; no drawer exists here, whereas the real renderer is a
        /// DrawerLayout and applies it.
        /// </summary>
        public void SetDrawerLockMode(int lockMode) => DrawerLockMode = lockMode;
    }

    public class CarouselPageRenderer : VisualElementRenderer<CarouselPage>
    {
        public CarouselPageRenderer(Context context) : base(context) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public interface IImageSourceHandler
    {
        System.Threading.Tasks.Task<global::Android.Graphics.Bitmap> LoadImageAsync(ImageSource imagesource, Context context, System.Threading.CancellationToken cancelationToken = default);
    }

    /// <summary>Loads a file image from the path the source names.</summary>
    public sealed class FileImageSourceHandler : IImageSourceHandler
    {
        /// <summary>
        /// The name is decoded as a file path only; Forms first checks for a file and otherwise
        /// loads it as a drawable resource.
        /// </summary>
        public System.Threading.Tasks.Task<global::Android.Graphics.Bitmap> LoadImageAsync(ImageSource imagesource, Context context, System.Threading.CancellationToken cancelationToken = default)
            => System.Threading.Tasks.Task.FromResult(imagesource is FileImageSource file ? global::Android.Graphics.BitmapFactory.DecodeFile(file.File) : null);
    }

    /// <summary>Decodes the stream a stream image source opens.</summary>
    public sealed class StreamImagesourceHandler : IImageSourceHandler
    {
        public async System.Threading.Tasks.Task<global::Android.Graphics.Bitmap> LoadImageAsync(ImageSource imagesource, Context context, System.Threading.CancellationToken cancelationToken = default)
        {
            if (!(imagesource is StreamImageSource source) || source.Stream == null) return null;
            using var stream = await source.Stream(cancelationToken).ConfigureAwait(false);
            return stream == null ? null : global::Android.Graphics.BitmapFactory.DecodeStream(stream);
        }
    }

    /// <summary>Downloads the image a URI image source names.</summary>
    public sealed class ImageLoaderSourceHandler : IImageSourceHandler
    {
        static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();

        public async System.Threading.Tasks.Task<global::Android.Graphics.Bitmap> LoadImageAsync(ImageSource imagesource, Context context, System.Threading.CancellationToken cancelationToken = default)
        {
            if (!(imagesource is UriImageSource source) || source.Uri == null) return null;
            using var stream = await client.GetStreamAsync(source.Uri, cancelationToken).ConfigureAwait(false);
            return global::Android.Graphics.BitmapFactory.DecodeStream(stream);
        }
    }
}
