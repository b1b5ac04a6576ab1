// Stand-in for the map handler of MAUI's maps (Microsoft.Maui.Maps' net10.0-android build): a Google map view, whose
// map follows the MAUI map's type, the user's position layer and the regions it is moved to. Compiled into the
// Android projects that set MauiAndroidHandlers (they reference the Google Play Services maps stand-in).
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

namespace Microsoft.Maui.Maps.Handlers
{
    using Microsoft.Maui.Handlers;

    public partial interface IMapHandler : IViewHandler
    {
        new IMap VirtualView { get; }

        new MapView PlatformView { get; }

        GoogleMap Map { get; }
    }

    public partial class MapHandler : ViewHandler<IMap, MapView>, IMapHandler
    {
        public static IPropertyMapper<IMap, IMapHandler> Mapper = new PropertyMapper<IMap, IMapHandler>(ViewMapper)
        {
            [nameof(IMap.IsShowingUser)] = (handler, map) => { if (handler.Map != null) handler.Map.MyLocationEnabled = map.IsShowingUser; },
        };

        public static CommandMapper<IMap, IMapHandler> CommandMapper = new(ViewCommandMapper)
        {
            [nameof(IMap.MoveToRegion)] = MapMoveToRegion,
        };

        public MapHandler() : base(Mapper, CommandMapper)
        {
        }

        public MapHandler(IPropertyMapper mapper, CommandMapper commandMapper = null) : base(mapper ?? Mapper, commandMapper ?? CommandMapper)
        {
        }

        public GoogleMap Map { get; private set; }

        IMap IMapHandler.VirtualView => VirtualView;

        MapView IMapHandler.PlatformView => PlatformView;

        protected override MapView CreatePlatformView() => new MapView(this.Context);

        protected override void ConnectHandler(MapView platformView)
        {
            base.ConnectHandler(platformView);
            platformView.GetMapAsync(new MapReadyCallback(this));
        }

        public static void MapMoveToRegion(IMapHandler handler, IMap map, object args)
        {
            if (args is MapSpan region && handler.Map != null)
            {
                // A span of 360 degrees of longitude is zoom level 0; each level halves it.
                var zoom = (float)System.Math.Log2(360 / System.Math.Max(region.LongitudeDegrees, 1e-6));
                handler.Map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(region.Center.Latitude, region.Center.Longitude), zoom));
            }
        }

        sealed class MapReadyCallback : Java.Lang.Object, IOnMapReadyCallback
        {
            readonly MapHandler handler;

            public MapReadyCallback(MapHandler handler) { this.handler = handler; }

            public void OnMapReady(GoogleMap googleMap)
            {
                handler.Map = googleMap;
                handler.UpdateValue(nameof(IMap.IsShowingUser));
            }
        }
    }
}
