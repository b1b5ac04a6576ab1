// Stand-in for Xamarin.Forms.Maps' Android platform: FormsMaps.Init and the map renderer. The renderer hosts a
// map view; once its map is ready it adds a marker for each of the element's pins (CreateMarker), and for each pin
// added later, and shows the user's position when the element asks for it.
using System.Collections.Specialized;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace Xamarin
{
    /// <summary>
    /// Renders a map element: once the native map is ready it adds a marker for each pin, then for
    /// each pin added later, and mirrors IsShowingUser.
    /// </summary>
    public static class FormsMaps
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// This stub only sets the flag, while the real Init also initializes the Google Maps SDK.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) => IsInitialized = true;
    }
}

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : ViewRenderer<Map, MapView>, IOnMapReadyCallback
    {
        public MapRenderer(Context context) : base(context) { }

        protected GoogleMap NativeMap { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null) ((INotifyCollectionChanged)e.OldElement.Pins).CollectionChanged -= OnPinsChanged;
            if (e.NewElement != null) ((INotifyCollectionChanged)e.NewElement.Pins).CollectionChanged += OnPinsChanged;
            if (e.NewElement != null && Control == null) SetNativeControl(new MapView(Context));
        }

        void OnPinsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (NativeMap != null && e.Action == NotifyCollectionChangedAction.Add)
                foreach (Pin pin in e.NewItems) NativeMap.AddMarker(CreateMarker(pin));
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Map.IsShowingUserProperty.PropertyName && NativeMap != null) NativeMap.MyLocationEnabled = Element.IsShowingUser;
        }

        void IOnMapReadyCallback.OnMapReady(GoogleMap map) => OnMapReady(map);

        protected virtual void OnMapReady(GoogleMap map)
        {
            if (map == null || NativeMap == map) return;
            NativeMap = map;
            map.MyLocationEnabled = Element?.IsShowingUser ?? false;
            if (Element == null) return;
            foreach (var pin in Element.Pins) map.AddMarker(CreateMarker(pin));
        }

        protected virtual MarkerOptions CreateMarker(Pin pin)
            => new MarkerOptions().SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude)).SetTitle(pin.Label).SetSnippet(pin.Address);
    }
}
