namespace MobileApp.Common.Enums
{
    /// <summary>
    /// Normal is 0, so an unset content type reads as Normal.
    /// </summary>
    public enum MapContentType
    {
        Normal = 0,
        Circle = 1,
        Region = 2,
        Route = 3,

        // The Android head's names: the circle, polygon and route overlays it draws.
        AreaMap = Circle,
        ProvincePolygon = Region,
        RoutePath = Route
    }
}
