// Stand-in for the Xamarin.GooglePlayServices.Maps binding (Android.Gms.Maps, Android.Gms.Maps.Model): a map
// that keeps what is added to it and its camera, and raises its events; the map of a map view is ready at once; a
// map view, and a map fragment, shows a view that lists the map's markers (a tap on one raises InfoWindowClick),
// circles (centre, radius) and polylines (start, end, length). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapView : Android.Widget.FrameLayout
    {
        readonly GoogleMap map = new GoogleMap();
        public MapView(Context context) : base(context) => AddView(map.view = new Android.Widget.LinearLayout(context));
        public void GetMapAsync(IOnMapReadyCallback callback) => callback.OnMapReady(map);
    }

    public class GoogleMapOptions : Java.Lang.Object
    {
        public int MapType { get; private set; }
        public GoogleMapOptions InvokeMapType(int mapType) { MapType = mapType; return this; }
        /// <summary>
        /// The enabled flag is dropped here, unlike Play services, which keeps it in the options;
        /// the same holds for the compass below.
        /// </summary>
        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeCompassEnabled(bool enabled) => this;
    }

    public class CameraUpdate : Java.Lang.Object { internal LatLng Target; }

    public static class CameraUpdateFactory
    {
        /// <summary>
        /// Zoom is dropped: only the target is kept, and the camera target is all a map here
        /// records.
        /// </summary>
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate { Target = latLng };
        /// <summary>
        /// Padding is dropped too; the camera takes only the bounds' centre.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate { Target = bounds.Center };
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;
        IInfoWindowAdapter infoWindowAdapter;
        // The view a map fragment shows the map in: a line per marker and per polyline.
        internal Android.Widget.LinearLayout view;

        public List<Marker> Markers { get; } = new List<Marker>();
        public List<CircleOptions> Circles { get; } = new List<CircleOptions>();
        public List<PolygonOptions> Polygons { get; } = new List<PolygonOptions>();
        public List<PolylineOptions> Polylines { get; } = new List<PolylineOptions>();
        public LatLng CameraTarget { get; private set; }
        public bool MyLocationEnabled { get; set; }

        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public event EventHandler<MyLocationChangeEventArgs> MyLocationChange;
        public event EventHandler<MarkerClickEventArgs> MarkerClick;

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => infoWindowAdapter = adapter;
        public void MoveCamera(CameraUpdate update) => CameraTarget = update.Target;
        public void AnimateCamera(CameraUpdate update) => CameraTarget = update.Target;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, options);
            Markers.Add(marker);
            if (view != null)
            {
                var line = new Android.Widget.Button(view.Context) { Text = $"[marker] {options.Title} ({options.Position})" };
                line.Click += (s, a) => ClickInfoWindow(marker);
                view.AddView(line);
            }
            return marker;
        }

        public Circle AddCircle(CircleOptions options)
        {
            Circles.Add(options);
            view?.AddView(new Android.Widget.TextView(view.Context) { Text = FormattableString.Invariant($"[circle] {options.Center}, {options.Radius:0} m") });
            return new Circle();
        }
        public Polygon AddPolygon(PolygonOptions options) { Polygons.Add(options); return new Polygon(); }
        public Polyline AddPolyline(PolylineOptions options)
        {
            Polylines.Add(options);
            if (view != null && options.Points.Count > 0)
                view.AddView(new Android.Widget.TextView(view.Context) { Text = FormattableString.Invariant($"[route] {options.Points[0]} to {options.Points[^1]}, {options.Length / 1000:0.00} km") });
            return new Polyline();
        }
        public void Clear() { Markers.Clear(); Circles.Clear(); Polygons.Clear(); Polylines.Clear(); view?.RemoveAllViews(); }

        /// <summary>Shows a marker's info window: the adapter's contents when it gives any.</summary>
        internal View ShowInfoWindow(Marker marker) => infoWindowAdapter?.GetInfoWindow(marker) ?? infoWindowAdapter?.GetInfoContents(marker);

        /// <summary>Taps a marker's info window, as a user would.</summary>
        public void ClickInfoWindow(Marker marker) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));

        /// <summary>Taps a marker, as a user would: unless a handler takes the click, its info window shows.</summary>
        public View ClickMarker(Marker marker)
        {
            var args = new MarkerClickEventArgs(marker);
            MarkerClick?.Invoke(this, args);
            return args.Handled ? null : ShowInfoWindow(marker);
        }

        /// <summary>The device's position moved, as the my-location layer reports it.</summary>
        public void ChangeMyLocation(Android.Locations.Location location) { if (MyLocationEnabled) MyLocationChange?.Invoke(this, new MyLocationChangeEventArgs(location)); }

        public interface IInfoWindowAdapter : IJavaObject
        {
            View GetInfoContents(Marker marker);
            View GetInfoWindow(Marker marker);
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
            public bool Handled { get; set; }
        }

        public class MyLocationChangeEventArgs : EventArgs
        {
            public MyLocationChangeEventArgs(Android.Locations.Location location) { Location = location; }
            public Android.Locations.Location Location { get; }
        }
    }

    public class SupportMapFragment : Android.Support.V4.App.Fragment
    {
        GoogleMap map;
        /// <summary>
        /// The options are ignored, unlike Play services, which applies them to the map it creates.
        /// </summary>
        public static SupportMapFragment NewInstance(GoogleMapOptions options) => new SupportMapFragment();
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            map = new GoogleMap { view = new Android.Widget.LinearLayout(Activity) };
            return map.view;
        }
        public void GetMapAsync(IOnMapReadyCallback callback) => Activity.RunOnUiThread(() => callback.OnMapReady(map));
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Coordinates are kept as given; Play services clamps latitude to -90..90 and wraps
        /// longitude into -180..180, so a longitude of 200 would become -160 there.
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        /// <summary>
        /// Play services prints "lat/lng: (lat,lng)"; here it is the bare pair rounded to six
        /// decimals, so 52.5200066 shows as 52.520007.
        /// </summary>
        public override string ToString() => FormattableString.Invariant($"{Latitude:0.######},{Longitude:0.######}");
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
        public LatLng Center { get; private set; }
        public sealed class Builder : Java.Lang.Object
        {
            readonly List<LatLng> points = new List<LatLng>();
            public Builder Include(LatLng point) { points.Add(point); return this; }
            public LatLngBounds Build()
            {
                double lat = 0, lng = 0;
                foreach (var p in points) { lat += p.Latitude; lng += p.Longitude; }
                // Centre here is the mean of the included points, not the middle of their box: for
                // (0,0), (0,0), (10,10) it is about (3.33,3.33), where Play services gives (5,5);
                // with no points it is NaN, where Play services throws.
                return new LatLngBounds { Center = new LatLng(lat / points.Count, lng / points.Count) };
            }
        }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(int resourceId, Android.Graphics.Bitmap bitmap) { ResourceId = resourceId; Bitmap = bitmap; }
        public int ResourceId { get; }
        public Android.Graphics.Bitmap Bitmap { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(resourceId, null);
        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image) => new BitmapDescriptor(0, image);
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    public sealed class Marker : Java.Lang.Object
    {
        public string Id { get; }
        readonly Maps.GoogleMap map;
        static int count;
        internal Marker(Maps.GoogleMap map, MarkerOptions options)
        {
            this.map = map;
            Id = "m" + System.Threading.Interlocked.Increment(ref count);
            Position = options.Position;
            Title = options.Title;
            Snippet = options.Snippet;
            Icon = options.Icon;
        }

        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public BitmapDescriptor Icon { get; }
        public bool IsInfoWindowShown { get; private set; }
        /// <summary>The view the map's info window adapter gave when the window was last shown.</summary>
        public Android.Views.View InfoWindow { get; private set; }
        public void ShowInfoWindow() { InfoWindow = map.ShowInfoWindow(this); IsInfoWindowShown = true; }
        public void HideInfoWindow() => IsInfoWindowShown = false;
        public void Remove() => map.Markers.Remove(this);
    }

    public sealed class CircleOptions : Java.Lang.Object
    {
        public LatLng Center { get; private set; }
        public double Radius { get; private set; }
        public int FillColor { get; private set; }
        public float StrokeWidth { get; private set; } = 10;
        public CircleOptions InvokeCenter(LatLng center) { Center = center; return this; }
        public CircleOptions InvokeRadius(double radius) { Radius = radius; return this; }
        public CircleOptions InvokeFillColor(int color) { FillColor = color; return this; }
        public CircleOptions InvokeStrokeWidth(float width) { StrokeWidth = width; return this; }
    }

    public sealed class PolygonOptions : Java.Lang.Object
    {
        public List<LatLng> Points { get; } = new List<LatLng>();
        public int FillColor { get; private set; }
        public int StrokeColor { get; private set; } = unchecked((int)0xFF000000);
        public float StrokeWidth { get; private set; } = 10;
        public PolygonOptions Add(LatLng point) { Points.Add(point); return this; }
        public PolygonOptions InvokeFillColor(int color) { FillColor = color; return this; }
        public PolygonOptions InvokeStrokeColor(int color) { StrokeColor = color; return this; }
        public PolygonOptions InvokeStrokeWidth(float width) { StrokeWidth = width; return this; }
    }

    public sealed class PolylineOptions : Java.Lang.Object
    {
        public List<LatLng> Points { get; } = new List<LatLng>();
        public int Color { get; private set; } = unchecked((int)0xFF000000);
        public PolylineOptions Add(params LatLng[] points) { Points.AddRange(points); return this; }
        public PolylineOptions InvokeColor(int color) { Color = color; return this; }
        /// <summary>
        /// The geodesic flag is ignored, unlike Play services; Length always measures along great
        /// circles.
        /// </summary>
        public PolylineOptions Geodesic(bool geodesic) => this;
        /// <summary>The line's length in metres over the earth's surface (haversine, between each two points).</summary>
        internal double Length => Points.Zip(Points.Skip(1), (a, b) => 2 * 6371000 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin((b.Latitude - a.Latitude) * Math.PI / 360), 2)
            + Math.Cos(a.Latitude * Math.PI / 180) * Math.Cos(b.Latitude * Math.PI / 180) * Math.Pow(Math.Sin((b.Longitude - a.Longitude) * Math.PI / 360), 2)))).Sum();
    }

    /// <summary>
    /// These handles are empty: unlike Play services, they cannot change or remove the shape they
    /// came from, and only Clear drops it.
    /// </summary>
    public sealed class Circle : Java.Lang.Object { }
    public sealed class Polygon : Java.Lang.Object { }
    public sealed class Polyline : Java.Lang.Object { }
}
