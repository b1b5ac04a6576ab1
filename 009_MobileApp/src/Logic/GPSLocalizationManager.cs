using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Ui.Container;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.ViewElement;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Logic
{
    /// <summary>
    /// Follows the device position for a page (IDeviceLocationHook): every update is passed on through
    /// LocationChangedDelegate and entering the radius of one of the
    /// element's children raises DetectedPOIDelegate once (the same logic as MitaLixManager); where no
    /// page took DetectPOI, that child's page opens (with a toast when asked), as the MAUI twin does. While
    /// a POI's page is open nothing is detected. The element's tags "gpsmanager.vibrate" and
    /// "gpsmanager.sound" ask the page to vibrate or play a sound on a detection.
    /// </summary>
    public class GPSLocalizationManager
    {
        private const int DefaultDetectionRadius = 20;
        private const double EarthRadius = 6378137;

        private readonly bool displayToast;
        private readonly List<POI> poiList = new List<POI>();
        private readonly Dictionary<int, DataContentPageElement> poiElements = new Dictionary<int, DataContentPageElement>();
        private IDeviceLocationHook deviceLocationHook;
        private int deviceLocationInstance = -1;
        private int currentOpenedPoi = -1;
        private DateTime? currentPoiOpenedAt;
        private bool poiPageOpened;

        public event OnDetectedPOIDelegate DetectedPOIDelegate;

        public event OnLocationUpdatedDelegate LocationChangedDelegate;

        public GPSLocalizationManager(bool displayToast = false)
        {
            this.displayToast = displayToast;
        }

        public bool Vibrate { get; set; }

        public bool PlaySound { get; set; }

        /// <summary>
        /// Seconds after which the POI opened last may be detected again; 0 keeps it off until another POI opens.
        /// </summary>
        public int ResetCurrentPOIInterval { get; set; }

        public void DetectPOI(OnDetectedPOIDelegate detectedPOIDelegate)
        {
            DetectedPOIDelegate += detectedPOIDelegate;
        }

        /// <summary>
        /// Takes the element's children that have a position as POIs, then starts following the
        /// position once the location permission is granted.
        /// </summary>
        public async Task Initiate(DataContentPageElement element = null)
        {
            poiList.Clear();
            poiElements.Clear();
            currentOpenedPoi = -1;
            if (element != null)
            {
                Vibrate = element.Tags?.Contains("gpsmanager.vibrate") == true;
                PlaySound = element.Tags?.Contains("gpsmanager.sound") == true;
                // A quiz's POIs are its questions (QuizManager.ParentQuestionsElement), other elements' their children.
                var children = element.ElementType == ElementType.Quiz ? element.Childs?.ElementAtOrDefault(1)?.Childs : element.Childs;
                if (children != null)
                {
                    foreach (var child in children.Where(c => c != null && (c.Latitude != 0 || c.Longitude != 0)))
                    {
                        poiList.Add(new POI(new GPSCoordinate(child.Latitude, child.Longitude), child.DetectionRadius ?? DefaultDetectionRadius,
                            child.Id, child.ElementType == ElementType.QuizQuestion));
                        poiElements[child.Id] = child;
                    }
                }
            }

            var permissions = new List<Permissions.BasePlatformPermission> { new Permissions.LocationWhenInUse() };
            if (await TelmerixHelper.CheckPermissions(permissions) && deviceLocationHook == null)
            {
                deviceLocationHook = DependencyService.Get<IDeviceLocationHook>(DependencyFetchTarget.GlobalInstance);
                if (deviceLocationHook == null)
                {
                    return;
                }

                deviceLocationHook.PrepareLocation();
                deviceLocationHook.LocationUpdated += DeviceLocationHook_LocationUpdated;
                deviceLocationInstance = deviceLocationHook.StartUpdatingLocation();
            }
        }

        /// <summary>
        /// The page with the POIs is shown again: detection goes on.
        /// </summary>
        public void GPSPageDisplayed()
        {
            poiPageOpened = false;
        }

        /// <summary>
        /// A POI's page opens: no detection until GPSPageDisplayed.
        /// </summary>
        public void GPSPageOpenningPOI()
        {
            poiPageOpened = true;
            currentPoiOpenedAt = DateTime.Now;
        }

        public void Clean()
        {
            if (deviceLocationHook != null)
            {
                deviceLocationHook.LocationUpdated -= DeviceLocationHook_LocationUpdated;
                deviceLocationHook.StopUpdatingLocation(deviceLocationInstance);
                deviceLocationHook = null;
            }

            DetectedPOIDelegate = null;
            LocationChangedDelegate = null;
        }

        private void DeviceLocationHook_LocationUpdated(object sender, LocationEventArgs e)
        {
            var position = new GPSCoordinate(Math.Round(e.Latitude, MobileApp.Ui.UiConstants.GpsPositionRoundedDecimals), Math.Round(e.Longitude, MobileApp.Ui.UiConstants.GpsPositionRoundedDecimals));
            LocationChangedDelegate?.Invoke(this, new LocationChangedArgs(position));

            if (poiPageOpened)
            {
                return;
            }

            if (currentOpenedPoi != -1 && ResetCurrentPOIInterval > 0 && currentPoiOpenedAt.HasValue
                && currentPoiOpenedAt.Value.AddSeconds(ResetCurrentPOIInterval) <= DateTime.Now)
            {
                currentOpenedPoi = -1;
            }

            for (int i = 0; i < poiList.Count; i++)
            {
                if (i != currentOpenedPoi && DistanceBetweenTwoCoordinates(poiList[i].GpsCoordinate, position) < poiList[i].DetectionRadius)
                {
                    currentOpenedPoi = i;
                    if (DetectedPOIDelegate != null)
                    {
                        DetectedPOIDelegate.Invoke(this, new DetectedPOIArgs(poiList[i]));
                    }
                    else
                    {
                        OpenPoi(poiElements[poiList[i].ID]);
                    }

                    break;
                }
            }
        }

        private void OpenPoi(DataContentPageElement element)
        {
            GPSPageOpenningPOI();
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (displayToast)
                {
                    DependencyService.Get<INotificationHook>()?.SendToast(element.Title);
                }

                var page = PageManager.CreatePageElement(null, PageType.Normal, element, null, true, false, PageAnimationType.SlideFromRight);
                if (page != null)
                {
                    page.Title = UiHelper.FormatBarTitle(element.Title, element.DesignStylePageSafe());
                    await NavigationState.NavigationPage.Navigation.PushAsync(page);
                }
            });
        }

        /// <summary>
        /// Great-circle distance in metres (haversine).
        /// </summary>
        public static double DistanceBetweenTwoCoordinates(GPSCoordinate a, GPSCoordinate b)
        {
            double toRadians = Math.PI / 180;
            double dLat = (b.Latitude - a.Latitude) * toRadians;
            double dLon = (b.Longitude - a.Longitude) * toRadians;
            double h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(a.Latitude * toRadians) * Math.Cos(b.Latitude * toRadians) * Math.Pow(Math.Sin(dLon / 2), 2);
            return EarthRadius * 2 * Math.Atan2(Math.Sqrt(h), Math.Sqrt(1 - h));
        }
    }
}
