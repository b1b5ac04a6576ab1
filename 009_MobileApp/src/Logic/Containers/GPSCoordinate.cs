using MobileApp.Common;

namespace MobileApp.Logic.Containers;

/// <summary>
/// Immutable latitude and longitude pair; the constructor does no range checks.
/// </summary>
public class GPSCoordinate
{

    /// <summary>
    ///     Initializes a new instance of the GPSCoordinate class
    /// </summary>
    public GPSCoordinate(double latitude, double longitude)
    {
        this.Latitude = latitude;
        this.Longitude = longitude;
    }
    public double Longitude { get; private set; }
    public double Latitude { get; private set; }
}
