using MobileApp.Common.ApiContainer;
using MobileApp.Logic.Containers;

namespace MobileApp.Logic
{
    /// <summary>
    /// The position of the device for a page of the MAUI generation (its LocationDetector): entering the
    /// detection radius of one of the element's children that has a place (a point of interest) opens that
    /// child's page on the page's navigation, once, with a toast when asked; nothing is detected while such a
    /// page is open. As the Xamarin.Forms generation's GPSLocalizationManager, which passes the detection on.
    /// </summary>
    public class GPSLocalizationManager
    {
        private const int DefaultDetectionRadius = 20;
        private const double EarthRadius = 6378137;

        private readonly INavigation navigation;
        private readonly bool displayToast;
        private readonly LocationDetector locationDetector = new LocationDetector();
        private readonly List<POI> poiList = new List<POI>();
        private readonly Dictionary<int, DataContentPageElement> poiElements = new Dictionary<int, DataContentPageElement>();
        private int currentOpenedPoi = -1;
        private bool poiPageOpened;

        public GPSLocalizationManager(INavigation navigation, bool displayToast)
        {
            this.navigation = navigation;
            this.displayToast = displayToast;
            locationDetector.OnLocationChanged += LocationChanged;
        }

        /// <summary>
        /// The element's children with a place become the points of interest; the position is then followed.
        /// </summary>
        public async Task Initiate(DataContentPageElement element)
        {
            poiList.Clear();
            poiElements.Clear();
            currentOpenedPoi = -1;
            foreach (var child in element?.Childs?.Where(c => c != null && (c.Latitude != 0 || c.Longitude != 0)) ?? Enumerable.Empty<DataContentPageElement>())
            {
                poiList.Add(new POI(new GPSCoordinate(child.Latitude, child.Longitude), child.DetectionRadius ?? DefaultDetectionRadius, child.Id, child.ElementType == ElementType.QuizQuestion));
                poiElements[child.Id] = child;
            }

            await TriggerCheckPermissionsAndStartUserLocation();
        }

        /// <summary>
        /// Asks for the location permission, then follows the position unless it is followed already.
        /// </summary>
        public Task TriggerCheckPermissionsAndStartUserLocation() => locationDetector.CheckPermissionAndStartLocalizationIfNeeded();

        /// <summary>
        /// The page is shown again: the position is followed again.
        /// </summary>
        public void StartUserLocation() => _ = locationDetector.CheckPermissionAndStartLocalizationIfNeeded();

        /// <summary>
        /// The page with the points of interest is shown again: detection goes on.
        /// </summary>
        public void GPSPageDisplayed() => poiPageOpened = false;

        public void Clean()
        {
            locationDetector.OnLocationChanged -= LocationChanged;
            locationDetector.StopTrackingLocation();
        }

        private void LocationChanged(object sender, GeolocationLocationChangedEventArgs e)
        {
            if (poiPageOpened || e.Location == null)
            {
                return;
            }

            var position = new GPSCoordinate(e.Location.Latitude, e.Location.Longitude);
            for (int i = 0; i < poiList.Count; i++)
            {
                if (i != currentOpenedPoi && DistanceBetweenTwoCoordinates(poiList[i].GpsCoordinate, position) < poiList[i].DetectionRadius)
                {
                    currentOpenedPoi = i;
                    OpenPoi(poiElements[poiList[i].ID]);
                    break;
                }
            }
        }

        private void OpenPoi(DataContentPageElement element)
        {
            poiPageOpened = true;
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                if (displayToast)
                {
                    DependencyService.Get<INotificationHook>()?.SendToast(element.Title);
                }

                var page = PageManager.CreatePageElement(navigation, null, PageType.Normal, element);
                if (page != null)
                {
                    page.Title = UiHelper.FormatBarTitle(element.Title, element.DesignStylePageSafe());
                    await navigation.PushAsync(page);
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
