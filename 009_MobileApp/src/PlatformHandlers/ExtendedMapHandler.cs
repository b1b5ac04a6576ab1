/*
 * Extends the MAUI map handler on Android by routing extra map properties and commands to an
 * ExtendedMapWrapper built around the native MapView. CreatePlatformView creates the wrapper from
 * the new MapView and the virtual view. The property mappers then copy content type, circle
 * radius, overlay points, path color and landscape support onto it. The commands call
 * MapElementsReady, ShowMap and MoveLocationMarker on it. Update, connect and disconnect calls
 * reach the wrapper after the base handler has run. The mapper methods reach the wrapper through
 * Wrapper, so they depend on CreatePlatformView having created it first.
 */
using Android.Gms.Maps;
using MobileApp.Logic.Containers;
using MobileApp.PlatformControls;
using Microsoft.Maui.Maps.Handlers;
using Microsoft.Maui.Maps;

namespace MobileApp.PlatformHandlers;

/// <summary>
/// The extended map handler.
/// </summary>
public class ExtendedMapHandler : MapHandler, IExtendedMapHandler
{
    /// <summary>
    /// Created in CreatePlatformView. The lifecycle overrides check it for null.
    /// </summary>
    private Platforms.Android.Handlers.ExtendedMapWrapper extendedMapWrapper;

    static IPropertyMapper<IMap, IMapHandler> Mapper
    {
        get
        {
            // Adds the extended keys to the mapper that MapHandler.Mapper returns, so standard and
            // extended map properties go through one mapper.
            IPropertyMapper<IMap, IMapHandler> mapper = MapHandler.Mapper;
#pragma warning disable CS8625
            mapper.Add(nameof(IExtendedMap.ContentType), MapContentType);
            mapper.Add(nameof(IExtendedMap.CircleRadius), MapCircleRadius);
            mapper.Add(nameof(IExtendedMap.OverlayPoints), MapOverlayPoints);
            mapper.Add(nameof(IExtendedMap.PathColor), MapPathColor);
            mapper.Add(nameof(IExtendedMap.SupportLandscape), MapSupportLandscape);
#pragma warning restore CS8625
            return mapper;
        }
    }

    public static CommandMapper<IMap, IMapHandler> CommandMapper
    {
        get
        {
            // The extended commands are added to the base command mapper in the same way. They are
            // invoked by name rather than run on a property change.
            CommandMapper<IMap, IMapHandler> commandMapper = MapHandler.CommandMapper;
#pragma warning disable CS8625
            commandMapper.Add(nameof(IExtendedMap.MapElementsReady), MapMapElementsReady);
            commandMapper.Add(nameof(IExtendedMap.ShowMap), MapShowMap);
            commandMapper.Add(nameof(IExtendedMap.MoveLocationMarker), MoveLocationMarkerMap);
#pragma warning restore CS8625
            return commandMapper;
        }
    }

    /// <summary>
    /// The explicit cast throws if the virtual view is not an IExtendedMap.
    /// </summary>
    IExtendedMap IExtendedMapHandler.VirtualView => (IExtendedMap)this.VirtualView;

    /// <summary>
    /// The native MapView is exposed as it is, with no wrapper type around it.
    /// </summary>
    MapView IExtendedMapHandler.PlatformView => this.PlatformView;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExtendedMapHandler"/> class.
    /// </summary>
    public ExtendedMapHandler()
        : base(Mapper, CommandMapper)
    {
    }

    /// <summary>
    /// Gets the Extended Map Wrapper.
    /// </summary>
    public Platforms.Android.Handlers.ExtendedMapWrapper Wrapper => this.extendedMapWrapper;

    /// <inheritdoc/>
    protected override MapView CreatePlatformView()
    {
        // The base builds the MapView first, because the wrapper needs it at construction.
        MapView mapView = base.CreatePlatformView();
        // A virtual view of another type hands the wrapper null for its map.
        this.extendedMapWrapper = new Platforms.Android.Handlers.ExtendedMapWrapper(mapView, this.VirtualView as IExtendedMap);
        return mapView;
    }

    /// <inheritdoc/>
    public override void UpdateValue(string property)
    {
        // Base property mapping runs first, then the wrapper gets the same property name together
        // with the platform view.
        base.UpdateValue(property);

        if (this.extendedMapWrapper != null)
        {
            this.extendedMapWrapper.UpdateValue(this.PlatformView, property);
        }
    }

    /// <inheritdoc/>
    protected override void ConnectHandler(MapView platformView)
    {
        // The wrapper is told the view is ready only after the base connection has finished.
        base.ConnectHandler(platformView);
        if (this.extendedMapWrapper != null)
        {
            this.extendedMapWrapper.PlatformViewReady(platformView);
        }
    }

    /// <inheritdoc/>
    protected override void DisconnectHandler(MapView platformView)
    {
        // The base disconnect runs first, then the wrapper gets the same platform view so it can
        // detach.
        base.DisconnectHandler(platformView);

        if (this.extendedMapWrapper != null)
        {
            this.extendedMapWrapper.DisconnectHandler(platformView);
        }
    }

    /// <summary>
    /// Map Content Type to Map Wrapper
    /// </summary>
    private static void MapContentType(IMapHandler handler, IMap map)
    {
        ((ExtendedMapHandler)handler).Wrapper.ContentType = ((IExtendedMap)map).ContentType;
    }

    /// <summary>
    /// Map Circle Radius to Map Wrapper
    /// </summary>
    private static void MapCircleRadius(IMapHandler handler, IMap map)
    {
        ((ExtendedMapHandler)handler).Wrapper.CircleRadius = ((IExtendedMap)map).CircleRadius;
    }

    /// <summary>
    /// Map Overlay Points to Map Wrapper
    /// </summary>
    private static void MapOverlayPoints(IMapHandler handler, IMap map)
    {
        ((ExtendedMapHandler)handler).Wrapper.OverlayPoints = ((IExtendedMap)map).OverlayPoints;
    }

    /// <summary>
    /// Map Path Color to Map Wrapper
    /// </summary>
    private static void MapPathColor(IMapHandler handler, IMap map)
    {
        ((ExtendedMapHandler)handler).Wrapper.PathColor = ((IExtendedMap)map).PathColor;
    }

    /// <summary>
    /// Map Support Landscape to Map Wrapper
    /// </summary>
    private static void MapSupportLandscape(IMapHandler handler, IMap map)
    {
        ((ExtendedMapHandler)handler).Wrapper.SupportLandscape = ((IExtendedMap)map).SupportLandscape;
    }

    /// <summary>
    /// Map MapElements Ready to Map Wrapper
    /// </summary>
    private static void MapMapElementsReady(IMapHandler handler, IMap map)
    {
        ((ExtendedMapHandler)handler).Wrapper.MapElementsReady();
    }

    /// <summary>
    /// Map Show Map to Map Wrapper
    /// </summary>
    private static void MapShowMap(IMapHandler handler, IMap map)
    {
        ((ExtendedMapHandler)handler).Wrapper.ShowMap();
    }

    /// <summary>
    /// Move Map Marker to Map Wrapper
    /// </summary>
    private static void MoveLocationMarkerMap(IMapHandler handler, IMap map, object? args)
    {
        // A null argument moves nothing. Otherwise the argument is read as a GPSCoordinate, and
        // its longitude is passed ahead of its latitude, which is the order MoveLocationMarker
        // takes.
        if (args != null)
        {
            GPSCoordinate gpsCoordinate = args as GPSCoordinate;

            ((ExtendedMapHandler)handler).Wrapper.MoveLocationMarker(gpsCoordinate.Longitude, gpsCoordinate.Latitude);
        }
    }
}
