namespace MobileApp.PlatformsHooks.Events;

/// <summary>
/// Used currently for cross-platform Geolocations
/// </summary>
public class LocationEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LocationEventArgs"/> class.
    /// </summary>
    public LocationEventArgs(double longitude, double latitude)
    {
        // The values are stored as given and are not checked against any range.
        this.Longitude = longitude;
        this.Latitude = latitude;
    }

    /// <summary>
    /// Gets the longitude.
    /// </summary>
    public double Longitude { get; private set; }

    /// <summary>
    /// Gets the latitude.
    /// </summary>
    public double Latitude { get; private set; }
}
