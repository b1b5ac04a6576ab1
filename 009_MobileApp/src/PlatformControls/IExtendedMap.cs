/*
 * Extends the MAUI map contract with settings for circles, overlay paths and custom pins, a
 * location marker that can be moved to a GPSCoordinate, and calls that signal readiness and show
 * the map.
 */
using Microsoft.Maui;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Maps;
using MobileApp.Common.Enums;
using MobileApp.Logic.Containers;
using MobileApp.Ui.Extendeds;


namespace MobileApp.PlatformControls;
public interface IExtendedMap : IMap
{
    MapContentType ContentType { get; set; }

    double CircleRadius { get; set; }

    IList<Location> OverlayPoints { get; set; }

    Color PathColor { get; set; }

    IList<MapPinExtended> ExtendedPins { get; set; }
    void MapElementsReady();

    void ShowMap();
    void MoveLocationMarker(GPSCoordinate coordinates);

    bool SupportLandscape { get; set; }
}
