using MobileApp.Logic.Containers;

namespace MobileApp.Common.CustomEventArgs;

/// <summary>
/// Raised with the point of interest that was detected.
/// </summary>
public class DetectedPOIEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the DetectedPOIEventArgs class.
    /// </summary>
    /// <param name="poi">POI instance</param>
    public DetectedPOIEventArgs(POI poi)
    {
        this.Poi = poi;
    }
    /// <summary>
    /// Returns the POI
    /// </summary>
    public POI Poi { get; private set; }
}
