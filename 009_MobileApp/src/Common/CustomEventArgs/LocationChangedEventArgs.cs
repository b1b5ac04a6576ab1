using MobileApp.Logic.Containers;

namespace MobileApp.Common.CustomEventArgs;

/// <summary>
/// Raised with the new position; the coordinate cannot be changed after creation.
/// </summary>
public class LocationChangedEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the LocationChangedEventArgs class.
    /// </summary>
    /// <param name="coordinate">GPSCoordinate instance</param>
    public LocationChangedEventArgs(GPSCoordinate coordinate)
    {
        this.Coordinate = coordinate;
    }
    /// <summary>
    /// Returns the GPSCoordinate
    /// </summary>
    public GPSCoordinate Coordinate { get; private set; }
}
