using Microsoft.Maui.Controls.Maps;
using MobileApp.Logic.Containers;
using MobileApp.PlatformControls.Enums;
using MobileApp.Ui.Extendeds;

namespace MobileApp.PlatformControls
{
    /// <summary>
    /// The map of the content (IExtendedMap): its pins with their pages and pictures, a circle, a route or
    /// region drawn over it, the marker of the device's position. Its platform handler (ExtendedMapHandler)
    /// draws them and is told through its commands when the pins are ready, when to show the map and where the
    /// marker goes. Without a platform map the pins and the marker are kept and shown as text.
    /// </summary>
    public class ExtendedMap : Microsoft.Maui.Controls.Maps.Map, IExtendedMap
    {
        public MapContentType ContentType { get; set; }

        public double CircleRadius { get; set; }

        public IList<Location> OverlayPoints { get; set; } = new List<Location>();

        public Color PathColor { get; set; }

        public IList<MapPinExtended> ExtendedPins { get; set; } = new List<MapPinExtended>();

        public bool SupportLandscape { get; set; }

        /// <summary>
        /// 0 shows the whole globe, 20 a building.
        /// </summary>
        public float ZoomLevel { get; set; } = 10;

        /// <summary>
        /// The position of the device's marker, once placed.
        /// </summary>
        public GPSCoordinate LocationMarker { get; private set; }

        public void MapElementsReady() => Handler?.Invoke(nameof(MapElementsReady));

        public void ShowMap() => Handler?.Invoke(nameof(ShowMap));

        public void MoveLocationMarker(GPSCoordinate coordinates)
        {
            LocationMarker = coordinates;
            Handler?.Invoke("MoveLocationMarker", coordinates);
        }

        /// <summary>
        /// The page of the map goes away: what it follows stops (derived maps stop their location updates).
        /// </summary>
        public virtual void Clean()
        {
        }

        /// <summary>
        /// The map as the console screen shows it: its pins and their places.
        /// </summary>
        public override string Text => "map: " + string.Join("; ", ExtendedPins.Select(p => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.0000}, {2:0.0000})", p.Label, p.Location?.Latitude, p.Location?.Longitude)));
    }

    /// <summary>
    /// The web view of the content's pages (IPlatformWebView): HTML or a site, with what its platform handler
    /// (PlatformWebViewHandler) reports back: the requests the page checks first (CheckRequestFeedback), the
    /// content's height once loaded (LoadFinished), swipes.
    /// </summary>
    public class PlatformWebView : WebView, IPlatformWebView
    {
        public CheckRequest CheckRequestFeedback { get; set; }

        public Uri Uri { get; set; }

        public string BaseServerUrl { get; set; }

        public bool Active { get; set; }

        public bool ExternalSite { get; set; }

        public int ContentHeight { get; set; }

        public bool ScrollEnabled { get; set; }

        public MobileApp.Ui.Pages.ContentPageExtended Page { get; set; }

        public EventHandler LoadFinished { get; set; }

        public EventHandler LeftSwipe { get; set; }

        public EventHandler RightSwipe { get; set; }

        public void LoadFromContent(string contentFullName) => Source = new UrlWebViewSource { Url = new Uri(Path.GetFullPath(contentFullName)).AbsoluteUri };

        public void LoadContent(string content) => Source = new HtmlWebViewSource { Html = content, BaseUrl = BaseServerUrl };

        public void Refresh() => Reload();

        public void OnLoadFinished() => LoadFinished?.Invoke(this, EventArgs.Empty);

        public void OnLeftSwipe() => LeftSwipe?.Invoke(this, EventArgs.Empty);

        public void OnRightSwipe() => RightSwipe?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// The page asks for another address: it opens unless CheckRequestFeedback takes it.
        /// </summary>
        public void OnNavigating(Uri uri)
        {
            if (uri != null && CheckRequestFeedback?.Invoke(uri.AbsoluteUri) != true)
            {
                Uri = uri;
                Source = new UrlWebViewSource { Url = uri.AbsoluteUri };
            }
        }
    }

    /// <summary>
    /// Shows the PDF file at Uri (IPdfWebView); the platform handler (PdfWebViewHandler) renders it.
    /// </summary>
    public class PdfWebView : WebView, IPdfWebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(PdfWebView), null,
            propertyChanged: (view, _, uri) => ((PdfWebView)view).Source = new UrlWebViewSource { Url = (string)uri });

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }
    }

    /// <summary>
    /// A native view showing a text (ISampleView), as its platform handler (SampleViewHandler) draws it.
    /// </summary>
    public class SampleView : View, ISampleView
    {
        public string TextContent { get; set; }

        public string Text => TextContent;

        public void Clear() => TextContent = null;
    }

    /// <summary>
    /// A date picker whose platform dialog (ExtendedDatePickerHandler) reports its dismissal and whether it was
    /// cancelled, and which may hold no date (IExtendedDatePicker).
    /// </summary>
    public class ExtendedDatePicker : DatePicker, IExtendedDatePicker
    {
        public Action DialogDismissed { get; set; }

        public DateTime? OriginalDate { get; set; }

        public bool WasCancelled { get; set; }

        public PickerKindEnum PickerKind { get; set; }

        public string PlaceHolder { get; set; }

        public DateTime? NullableDate { get; set; }

        public bool IsNullable { get; set; }

        public void ClearDate()
        {
            NullableDate = null;
        }

        /// <summary>
        /// The date picked becomes the nullable date.
        /// </summary>
        public void AssignValue()
        {
            NullableDate = Date;
        }
    }
}
