using System.Diagnostics.CodeAnalysis;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Logic.Containers;

/// <summary>
/// Point of interest with a detection radius around its coordinate. Every value is fixed when it is
/// built.
/// </summary>
public class POI
{
    /// <summary>
    /// Initializes a new instance of the POI class.
    /// </summary>
    /// <param name="gpsCoordinate">GPSCoordinate of POI</param>
    /// <param name="detectionRadius">DetectionRadius of POI</param>
    /// <param name="id">ID of POI</param>
    public POI(GPSCoordinate gpsCoordinate, int detectionRadius, int id, bool isQuizElement)
    {
        this.GpsCoordinate = gpsCoordinate;
        this.DetectionRadius = detectionRadius;
        this.ID = id;
        this.IsQuizElement = isQuizElement;
    }
    public GPSCoordinate GpsCoordinate { get; private set; }
    public int DetectionRadius { get; private set; }
    public int ID { get; private set; }
    public bool IsQuizElement { get; private set; }
}
