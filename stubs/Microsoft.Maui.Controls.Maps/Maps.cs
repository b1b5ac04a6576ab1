// Stands in for the Microsoft.Maui.Controls.Maps package (its assemblies Microsoft.Maui.Maps and
// Microsoft.Maui.Controls.Maps): the map control, its region, type and pins. Without a platform map there are no
// tiles: the map keeps its region and pins, and the console screen shows the pins as lines (tap one: its marker is
// clicked, as on a phone).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;

namespace Microsoft.Maui.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid,
    }

    public interface IMap : IView
    {
        MapType MapType { get; }

        bool IsShowingUser { get; }

        MapSpan VisibleRegion { get; }

        void MoveToRegion(MapSpan region);
    }

    // A distance on the ground.
    public readonly struct Distance
    {
        Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public double Kilometers => Meters / 1000;

        public static Distance FromMeters(double meters) => new Distance(meters);

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }

    // A region of the map: its centre and its extent in degrees.
    public class MapSpan
    {
        public MapSpan(Location center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 8.993216059693939E-06), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 8.993216059693939E-06), 180.0);
        }

        public Location Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        // Half the smaller extent, as a distance on the ground.
        public Distance Radius => Distance.FromKilometers(Math.Min(LatitudeDegrees * 111.32, LongitudeDegrees * 111.32 * Math.Cos(Center.Latitude * Math.PI / 180)) / 2);

        public static MapSpan FromCenterAndRadius(Location center, Distance radius) =>
            new MapSpan(center, 2 * radius.Kilometers / 111.32, 2 * radius.Kilometers / (111.32 * Math.Max(Math.Cos(center.Latitude * Math.PI / 180), 1e-6)));
    }
}

namespace Microsoft.Maui.Controls.Maps
{
    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult,
    }

    public class Pin : Element
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public Location Location { get; set; }

        public PinType Type { get; set; }

        public object MarkerId { get; set; }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        public event EventHandler<PinClickedEventArgs> InfoWindowClicked;

        // The user taps the pin's marker, then its info window unless the marker's handler hides it.
        public bool SendMarkerClick()
        {
            var args = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, args);
            if (!args.HideInfoWindow)
                InfoWindowClicked?.Invoke(this, new PinClickedEventArgs());
            return args.HideInfoWindow;
        }

        public override string ToString() => string.IsNullOrEmpty(Address) ? Label : $"{Label} | {Address}";
    }

    public class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Location location) => Location = location;

        public Location Location { get; }
    }

    public class Map : View, IMap
    {
        public static readonly BindableProperty MapTypeProperty =
            BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty IsZoomEnabledProperty =
            BindableProperty.Create(nameof(IsZoomEnabled), typeof(bool), typeof(Map), true);

        public static readonly BindableProperty IsScrollEnabledProperty =
            BindableProperty.Create(nameof(IsScrollEnabled), typeof(bool), typeof(Map), true);

        readonly ObservableCollection<Pin> pins = new ObservableCollection<Pin>();

        public Map()
        {
            pins.CollectionChanged += (_, e) =>
            {
                foreach (var pin in e.NewItems?.OfType<Pin>() ?? Enumerable.Empty<Pin>())
                    pin.Parent = this;
            };
        }

        public Map(MapSpan region) : this() => MoveToRegion(region);

        public event EventHandler<MapClickedEventArgs> MapClicked;

        public MapType MapType
        {
            get => (MapType)GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        public bool IsZoomEnabled
        {
            get => (bool)GetValue(IsZoomEnabledProperty);
            set => SetValue(IsZoomEnabledProperty, value);
        }

        public bool IsScrollEnabled
        {
            get => (bool)GetValue(IsScrollEnabledProperty);
            set => SetValue(IsScrollEnabledProperty, value);
        }

        public IList<Pin> Pins => pins;

        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan region)
        {
            VisibleRegion = region ?? throw new ArgumentNullException(nameof(region));
            OnPropertyChanged(nameof(VisibleRegion));
        }

        /// <summary>
        /// The map as the console screen shows it (a line of its own): its pins and their places.
        /// </summary>
        public virtual string Text => "map: " + string.Join("; ", Pins.Select(p => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ({1:0.0000}, {2:0.0000})", p.Label, p.Location?.Latitude, p.Location?.Longitude)));

        // The user taps the map at a place.
        public void SendMapClicked(Location location) => MapClicked?.Invoke(this, new MapClickedEventArgs(location));
    }
}
