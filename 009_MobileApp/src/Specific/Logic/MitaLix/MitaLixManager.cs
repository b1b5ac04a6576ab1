/*
 * Tracks the device's GPS position and raises an event when the user comes within the detection
 * radius of one of a list of points of interest built from a content element's children. The
 * single shared instance asks for location permission when it is created. If permission is
 * granted, it subscribes to a platform location hook obtained from the dependency service. Each
 * location update rounds and stores the position, then checks the points in list order.
 * SetPoiCoordinateList resets state and restarts location updates before rebuilding the list. The
 * distance helpers reuse the last stored position with a haversine distance in metres.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Logic.Platform.Hook;
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MobileApp.Specific.Logic.MitaLix
{

    public class MitaLixManager
    {
        /// <summary>
        /// Created eagerly, so the permission check and location start run as soon as the type is
        /// first used.
        /// </summary>
        private static MitaLixManager instance = new MitaLixManager();
        private IDeviceLocationHook deviceLocationHook;
        /// <summary>
        /// Handle returned by StartUpdatingLocation and passed back when stopping; it stays -1
        /// until updates start.
        /// </summary>
        private int deviceLocationInstance = -1;

        /// <summary>
        /// Radius used for a child element with no DetectionRadius. It is compared against
        /// haversine distances, so it is in metres.
        /// </summary>
        private int defaultDetectionRadius = 20;
        /// <summary>
        /// Index into poiCoordinateList of the last point raised, so the same point is not raised
        /// again on every update while the user stays in range. It is reset to -1 whenever the list
        /// is rebuilt.
        /// </summary>
        private int currentOpenedPOI;
        private List<POI> poiCoordinateList;
        /// <summary>
        /// Null until the first location update arrives; both distance helpers read it.
        /// </summary>
        private GPSCoordinate gpsCoordinate;

        public event OnDetectedPOIDelegate DetectedPOIDelegate;

        public static MitaLixManager Instance()
        {
            return instance;
        }


        private MitaLixManager()
        {
            this.poiCoordinateList = new List<POI>();

            CheckPermissionsAndStartUserLocation();
        }

        /// <summary>
        /// Each call adds another subscription; RemoveDelegate drops all of them at once.
        /// </summary>
        public void DetectPOI(OnDetectedPOIDelegate detectedPOIDelegate)
        {
            this.DetectedPOIDelegate += detectedPOIDelegate;
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it. Location updates start only
        /// after permission is granted; otherwise nothing happens.
        /// </summary>
        public async void CheckPermissionsAndStartUserLocation()
        {
            List<Permissions.BasePlatformPermission> permissionList = new List<Permissions.BasePlatformPermission>
            {
               new Permissions.LocationWhenInUse()
            };

            if (await TelmerixHelper.CheckPermissions(permissionList))
            {
                StartUserLocation();
            }
        }

        private void StartUserLocation()
        {
            // Prevents a second start from subscribing twice and doubling the update events.
            if (deviceLocationHook == null)
            {
                deviceLocationHook = DependencyService.Get<IDeviceLocationHook>(DependencyFetchTarget.GlobalInstance);
                deviceLocationHook.PrepareLocation();
                deviceLocationHook.LocationUpdated += DeviceLocationHook_LocationUpdated;
                deviceLocationInstance = deviceLocationHook.StartUpdatingLocation();
            }
        }

        public void StopUserLocation()
        {
            if (deviceLocationHook != null)
            {
                deviceLocationHook.LocationUpdated -= DeviceLocationHook_LocationUpdated;
                deviceLocationHook.StopUpdatingLocation(deviceLocationInstance);

                // Clearing the hook lets a later StartUserLocation resolve it and subscribe again.
                this.deviceLocationHook = null;
            }
        }

        public void RemoveDelegate()
        {
            if (DetectedPOIDelegate != null)
            {
                DetectedPOIDelegate = null;
            }
        }

        private void DeviceLocationHook_LocationUpdated(object sender, LocationEventArgs e)
        {
            gpsCoordinate = new GPSCoordinate(Math.Round(e.Latitude, MobileApp.Ui.UiConstants.GpsPositionRoundedDecimals), Math.Round(e.Longitude, MobileApp.Ui.UiConstants.GpsPositionRoundedDecimals));

            // The first point in range that is not the current one wins, and the break limits each
            // update to at most one event. For example, with points 0 and 1 both in range and
            // current 0, point 1 fires; on the next update point 0 fires again.
            for (int i = 0; i < poiCoordinateList.Count; i++)
            {
                if ((FindDistFrom2Points(poiCoordinateList[i].GpsCoordinate.Latitude, poiCoordinateList[i].GpsCoordinate.Longitude, gpsCoordinate.Latitude, gpsCoordinate.Longitude) < poiCoordinateList[i].DetectionRadius) && currentOpenedPOI != i)
                {
                    currentOpenedPOI = i;
                    DetectedPOIDelegate?.Invoke(this, new DetectedPOIArgs(poiCoordinateList[i]));
                    break;
                }
            }
        }

        public void SetPoiCoordinateList(DataContentPageElement dataContentPageElement)
        {
            this.currentOpenedPOI = -1;
            this.poiCoordinateList.Clear();

            // Restarting here also re-runs the permission check before the new list is used.
            StopUserLocation();
            CheckPermissionsAndStartUserLocation();

            // Any exception is swallowed, so points added before a failure are kept. If Childs is
            // null, the list stays empty.
            try
            {
                foreach (DataContentPageElement childDataContentPageElement in dataContentPageElement.Childs)
                {
                    int detectionRadius = childDataContentPageElement.DetectionRadius != null ? childDataContentPageElement.DetectionRadius.Value : defaultDetectionRadius;
                    poiCoordinateList.Add(new POI(new GPSCoordinate(childDataContentPageElement.Latitude, childDataContentPageElement.Longitude), detectionRadius, childDataContentPageElement.Id));
                }
            }
            catch (Exception)
            {
            }
        }

        public double GetDistanceFromElement(DataContentPageElement dataContentPageElement)
        {
            // 0 is also returned before any position exists, because reading the null coordinate
            // throws and the exception is caught.
            double distance = 0;

            try
            {
                distance = FindDistFrom2Points(gpsCoordinate.Latitude, gpsCoordinate.Longitude, dataContentPageElement.Latitude, dataContentPageElement.Longitude);
            }
            catch (Exception)
            {
            }

            return distance;
        }

        public int DetectNearestChildElement(DataContentPageElement dataContentPageElement)
        {
            // Returns the array index of the nearest child, not its Id. It returns 0 when there
            // are no children, when no position exists, or when every child is at least 999999
            // metres away.
            int nearestChildId = 0;
            double tempDistance = 0;
            double lastDistance = 999999;

            try
            {
                for (int i = 0; i < dataContentPageElement.Childs.Length; i++)
                {
                    DataContentPageElement childDataContentPageElement = dataContentPageElement.Childs[i];
                    tempDistance = FindDistFrom2Points(gpsCoordinate.Latitude, gpsCoordinate.Longitude, childDataContentPageElement.Latitude, childDataContentPageElement.Longitude);
                    if (tempDistance < lastDistance)
                    {
                        lastDistance = tempDistance;
                        nearestChildId = i;
                    }
                }
            }
            catch (Exception)
            {
            }

            return nearestChildId;
        }

        private double FindDistFrom2Points(double lat1, double long1, double lat2, double long2)
        {
            double dLat;
            double dLon;
            double tempTrigon;
            // π/180, the factor that converts degrees to radians.
            double piDivAngle = 0.017453292519943295;

            dLat = (lat2 - lat1) * piDivAngle;
            dLon = (long2 - long1) * piDivAngle;
            // Haversine term: sin² of half the latitude difference plus cos·cos times sin² of half
            // the longitude difference.
            tempTrigon = Math.Pow(Math.Sin(dLat / 2), 2.0) + (Math.Cos(lat1 * piDivAngle))
                * (Math.Cos(lat2 * piDivAngle)) * Math.Pow(Math.Sin(dLon / 2), 2.0);
            // Converts the haversine term into the central angle in radians.
            tempTrigon = 2 * Math.Atan2(Math.Sqrt(tempTrigon), Math.Sqrt(1 - tempTrigon));

            // Equatorial Earth radius in metres; multiplying by the central angle gives the
            // distance in metres.
            double EarthRadius = 6378137;

            return (EarthRadius * tempTrigon);
        }

    }
}
