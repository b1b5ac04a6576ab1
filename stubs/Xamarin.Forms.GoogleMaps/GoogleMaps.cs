// Stand-in for the Xamarin.Forms.GoogleMaps package: a map view whose pins come from its items and a template, the
// region it shows, and marker icons drawn from views, written from its callers. The console screen shows each pin as
// an element that `tap` reaches (SendTap).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public bool Equals(Position other) => Latitude == other.Latitude && Longitude == other.Longitude;

        public override bool Equals(object obj) => obj is Position other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);
    }

    public struct Distance
    {
        private const double MetersPerMile = 1609.344;

        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
    }

    /// <summary>
    /// A region (the console screen has no region to show).
    /// </summary>
    public sealed class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
        }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, 0, 0);
    }

    /// <summary>A marker image (drawn by the platform; the console screen shows the pin's label and address).</summary>
    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor()
        {
        }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromView(View view) => view == null ? throw new ArgumentNullException(nameof(view)) : new BitmapDescriptor();
    }

    public class Pin : BindableObject
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin));

        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin));

        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));

        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(BitmapDescriptor), typeof(Pin));

        public static readonly BindableProperty ZIndexProperty = BindableProperty.Create(nameof(ZIndex), typeof(int), typeof(Pin), 0);

        /// <summary>Raised when the user taps the marker.</summary>
        public event EventHandler Clicked;

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public Position Position
        {
            get { return (Position)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public BitmapDescriptor Icon
        {
            get { return (BitmapDescriptor)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public int ZIndex
        {
            get { return (int)GetValue(ZIndexProperty); }
            set { SetValue(ZIndexProperty, value); }
        }

        /// <summary>The user taps the marker on the map (the console screen shows each pin as an element to tap).</summary>
        public void SendTap() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public sealed class UiSettings
    {
        public bool MyLocationButtonEnabled { get; set; }
    }

    /// <summary>
    /// A map view: its pins, the region last moved to, and pins made from ItemsSource with ItemTemplate (one per
    /// item, the item as its binding context), made again whenever either is set.
    /// </summary>
    public class Map : View
    {
        public static readonly BindableProperty MyLocationEnabledProperty =
            BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Map), propertyChanged: (b, o, n) => ((Map)b).MakePins());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Map), propertyChanged: (b, o, n) => ((Map)b).MakePins());

        private readonly List<Pin> templatedPins = new List<Pin>();

        public bool MyLocationEnabled
        {
            get { return (bool)GetValue(MyLocationEnabledProperty); }
            set { SetValue(MyLocationEnabledProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public UiSettings UiSettings { get; } = new UiSettings();

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            if (mapSpan == null)
                throw new ArgumentNullException(nameof(mapSpan));
        }

        private void MakePins()
        {
            foreach (var pin in templatedPins)
            {
                Pins.Remove(pin);
            }

            templatedPins.Clear();
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }

            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                if (template.CreateContent() is Pin pin)
                {
                    pin.BindingContext = item;
                    templatedPins.Add(pin);
                    Pins.Add(pin);
                }
            }
        }
    }
}
