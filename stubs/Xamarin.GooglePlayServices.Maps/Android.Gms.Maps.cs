// Stand-in for Xamarin.GooglePlayServices.Maps: the map fragment hands over a map that keeps its markers, lines
// and camera; its view lists the markers (a tap on one raises InfoWindowClick). Nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : Android.Runtime.IJavaObject { void OnMapReady(GoogleMap googleMap); }

    public class GoogleMapOptions : Java.Lang.Object
    {
        public int MapType { get; private set; }
        public GoogleMapOptions InvokeMapType(int mapType) { MapType = mapType; return this; }
        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeCompassEnabled(bool enabled) => this;
    }

    public class CameraUpdate : Java.Lang.Object { internal LatLng Target; }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate { Target = latLng };
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate { Target = bounds.Center };
    }

    public class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;
        internal Android.Widget.LinearLayout view;
        public readonly List<Marker> Markers = new List<Marker>();
        public readonly List<PolylineOptions> Polylines = new List<PolylineOptions>();
        public LatLng CameraTarget { get; private set; }
        public bool MyLocationEnabled { get; set; }
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public void MoveCamera(CameraUpdate update) => CameraTarget = update.Target;
        public void AnimateCamera(CameraUpdate update) => CameraTarget = update.Target;
        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options);
            Markers.Add(marker);
            var line = new Android.Widget.Button(view.Context) { Text = $"[marker] {options.Title} ({options.Position})" };
            line.Click += (s, a) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));
            view.AddView(line);
            return marker;
        }
        public void AddPolyline(PolylineOptions options) => Polylines.Add(options);
        public void Clear() { Markers.Clear(); Polylines.Clear(); view.RemoveAllViews(); }

        public class InfoWindowClickEventArgs : EventArgs { public InfoWindowClickEventArgs(Marker marker) { Marker = marker; } public Marker Marker { get; } }
    }

    public class SupportMapFragment : Android.Support.V4.App.Fragment
    {
        GoogleMap map;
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
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => FormattableString.Invariant($"{Latitude:0.######},{Longitude:0.######}");
    }

    public class LatLngBounds : Java.Lang.Object
    {
        public LatLng Center { get; private set; }
        public class Builder : Java.Lang.Object
        {
            readonly List<LatLng> points = new List<LatLng>();
            public Builder Include(LatLng point) { points.Add(point); return this; }
            public LatLngBounds Build()
            {
                double lat = 0, lng = 0;
                foreach (var p in points) { lat += p.Latitude; lng += p.Longitude; }
                return new LatLngBounds { Center = new LatLng(lat / points.Count, lng / points.Count) };
            }
        }
    }

    public class BitmapDescriptor : Java.Lang.Object { }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image) => new BitmapDescriptor();
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public LatLng Position { get; private set; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) => this;
    }

    public class Marker : Java.Lang.Object
    {
        internal Marker(MarkerOptions options) { Title = options.Title; Position = options.Position; }
        public string Title { get; }
        public LatLng Position { get; }
        public void ShowInfoWindow() { }
    }

    public class PolylineOptions : Java.Lang.Object
    {
        public readonly List<LatLng> Points = new List<LatLng>();
        public PolylineOptions InvokeColor(int color) => this;
        public PolylineOptions Geodesic(bool geodesic) => this;
        public PolylineOptions Add(params LatLng[] points) { Points.AddRange(points); return this; }
    }
}
