// Stand-in for the Xamarin.GooglePlayServices.Maps binding (Android.Gms.Maps, Android.Gms.Maps.Model): a map
// that keeps what is added to it and raises its events; the map of a map view is ready at once. Nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapView : Android.Widget.FrameLayout
    {
        readonly GoogleMap map = new GoogleMap();
        public MapView(Context context) : base(context) { }
        public void GetMapAsync(IOnMapReadyCallback callback) => callback.OnMapReady(map);
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        IInfoWindowAdapter infoWindowAdapter;

        public List<Model.Marker> Markers { get; } = new List<Model.Marker>();
        public List<Model.CircleOptions> Circles { get; } = new List<Model.CircleOptions>();
        public List<Model.PolygonOptions> Polygons { get; } = new List<Model.PolygonOptions>();
        public List<Model.PolylineOptions> Polylines { get; } = new List<Model.PolylineOptions>();
        public bool MyLocationEnabled { get; set; }

        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public event EventHandler<MyLocationChangeEventArgs> MyLocationChange;

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => infoWindowAdapter = adapter;

        public Model.Marker AddMarker(Model.MarkerOptions options)
        {
            var marker = new Model.Marker(this, options);
            Markers.Add(marker);
            return marker;
        }

        public Model.Circle AddCircle(Model.CircleOptions options) { Circles.Add(options); return new Model.Circle(); }
        public Model.Polygon AddPolygon(Model.PolygonOptions options) { Polygons.Add(options); return new Model.Polygon(); }
        public Model.Polyline AddPolyline(Model.PolylineOptions options) { Polylines.Add(options); return new Model.Polyline(); }
        public void Clear() { Markers.Clear(); Circles.Clear(); Polygons.Clear(); Polylines.Clear(); }

        /// <summary>Shows a marker's info window: the adapter's contents when it gives any.</summary>
        internal Android.Views.View ShowInfoWindow(Model.Marker marker) => infoWindowAdapter?.GetInfoWindow(marker) ?? infoWindowAdapter?.GetInfoContents(marker);

        /// <summary>Taps a marker's info window, as a user would.</summary>
        public void ClickInfoWindow(Model.Marker marker) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));

        /// <summary>The device's position moved, as the my-location layer reports it.</summary>
        public void ChangeMyLocation(Android.Locations.Location location) { if (MyLocationEnabled) MyLocationChange?.Invoke(this, new MyLocationChangeEventArgs(location)); }

        public interface IInfoWindowAdapter : IJavaObject
        {
            Android.Views.View GetInfoContents(Model.Marker marker);
            Android.Views.View GetInfoWindow(Model.Marker marker);
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Model.Marker marker) { Marker = marker; }
            public Model.Marker Marker { get; }
        }

        public class MyLocationChangeEventArgs : EventArgs
        {
            public MyLocationChangeEventArgs(Android.Locations.Location location) { Location = location; }
            public Android.Locations.Location Location { get; }
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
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
        readonly GoogleMap map;
        internal Marker(GoogleMap map, MarkerOptions options)
        {
            this.map = map;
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
        public PolylineOptions Add(LatLng point) { Points.Add(point); return this; }
        public PolylineOptions InvokeColor(int color) { Color = color; return this; }
    }

    public sealed class Circle : Java.Lang.Object { }
    public sealed class Polygon : Java.Lang.Object { }
    public sealed class Polyline : Java.Lang.Object { }
}
