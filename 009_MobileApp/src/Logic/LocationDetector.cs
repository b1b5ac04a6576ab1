/*
 * Tracks the device position through MAUI Geolocation and raises OnLocationChanged with
 * throttling. StartTrackingLocation subscribes to LocationChanged, starts foreground listening,
 * asks for one immediate fix and creates a 3-second timer. Every fix, whether pushed by the
 * platform or polled, goes through NewLocationReceived, which only records the coordinates and the
 * time. On each tick the timer polls when no fix arrived in the last 5 seconds, and notifies
 * subscribers when the stored position has moved. The static listeningForeground flag is shared by
 * all instances, so repeated starts do not restart the platform listener.
 */
using MobileApp.PlatformsHooks;
using MobileApp.Ui.Helpers;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.ApplicationModel;
using static Microsoft.Maui.ApplicationModel.Permissions;
using MobileApp.Logic.Helpers;

namespace MobileApp.Logic;

public class LocationDetector
{
    /// <summary>
    /// Replaced on each StartTrackingLocation; a null timer, or one reporting
    /// IsCancellationRequested, lets CheckPermissionAndStartLocalizationIfNeeded start tracking
    /// again.
    /// </summary>
    private CancellableTimer localizationTimerHook;
    /// <summary>
    /// Set by the first received fix and never cleared, so from then on CurrentLocation returns a
    /// value and every timer tick runs the movement check.
    /// </summary>
    private bool locationUpdated;
    private double currentLatitude;
    private double currentLongitude;
    /// <summary>
    /// Position last sent through OnLocationChanged; both start at 0, so a first fix more than
    /// 0.00001 degrees away from 0,0 is notified.
    /// </summary>
    private double lastLatitudeNotified;
    private double lastLongitudeNotified;
    /// <summary>
    /// Static, so it is shared by every LocationDetector and mirrors the single process-wide
    /// Geolocation listener.
    /// </summary>
    private static bool listeningForeground;

    private DateTime? lastLocationUpdatedTime = null;
    public EventHandler<GeolocationLocationChangedEventArgs> OnLocationChanged { get; set; }

    public static async Task<bool> SafeStartListeningForegroundAsync()
    {
        if (!listeningForeground)
        {
            var started = await Geolocation.StartListeningForegroundAsync(new GeolocationListeningRequest(GeolocationAccuracy.Best));
            // The flag is set only when the platform reports success, so a failed start is
            // attempted again on the next call.
            if (started)
                listeningForeground = true;
            return started;
        }
        return true;
    }

    public static void SafeStopListeningForeground()
    {
        if (listeningForeground)
        {
            listeningForeground = false;
            Geolocation.StopListeningForeground();
        }
    }

    public static bool IsLocationActivatedOnDevice()
    {
        return DependencyService.Get<ISettingsAccessHook>().IsLocationActivatedOnDevice();
    }

    public DateTime? LastLocationUpdatedTime
    {
        get { return lastLocationUpdatedTime; }
    }

    public async Task CheckPermissionAndStartLocalizationIfNeeded()
    {
        var permissions = new List<BasePlatformPermission> { new LocationWhenInUse() };
        bool testGranted = await TelmerixHelper.CheckPermissions(permissions);

        // Tracking starts only when the when-in-use location permission is granted and no timer is
        // currently running.
        if (testGranted
            && (localizationTimerHook is null || localizationTimerHook.IsCancellationRequested))
        {
            await StartTrackingLocation();
        }
    }

    public async Task StartTrackingLocation()
    {
        // Stopping first keeps a repeated start from leaving an older timer or listener running
        // next to the new one.
        StopTrackingLocation();

        try
        {
            // Removing before adding leaves exactly one subscription even when the handler is
            // already attached.
            Geolocation.LocationChanged -= DeviceLocationHook_LocationUpdated;
            Geolocation.LocationChanged += DeviceLocationHook_LocationUpdated;
            Geolocation.ListeningFailed -= Geolocation_ListeningFailed;
            Geolocation.ListeningFailed += Geolocation_ListeningFailed;
            await SafeStartListeningForegroundAsync();
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                // A one-off fix with a 5-second timeout fills the position before the first
                // LocationChanged event arrives; a null result is ignored.
                var request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(5));
                var location = await Geolocation.Default.GetLocationAsync(request);
                if (location != null)
                    DeviceLocationHook_LocationUpdated(null, new GeolocationLocationChangedEventArgs(location));
            });
        }
        catch (FeatureNotEnabledException ex)
        {
            // If starting throws FeatureNotEnabledException, the whole start is retried after 2
            // seconds. The timer below is still created, and the retry's StopTrackingLocation
            // stops it.
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                await Task.Delay(2000);
                await StartTrackingLocation();
            });
        }

        // First tick after 3 seconds, then every 3 seconds.
        localizationTimerHook = new CancellableTimer(() =>
        {
            // For example, if the last fix was recorded 6 seconds before a tick, it is older than
            // 5 seconds and a new fix is polled.
            if (lastLocationUpdatedTime is null || lastLocationUpdatedTime < DateTime.Now.AddSeconds(-5))
                UiHelper.BeginInvokeOnMainThreadSafe(async () => await TriggerLastLocation());

            if (locationUpdated)
            {
                UiHelper.BeginInvokeOnMainThreadSafe(() =>
                {
                    // For example, if the last notified latitude is 48.85660 and the current one
                    // is 48.85662, the difference is 0.00002, which is above 0.00001, so an event
                    // is raised. Changes of 0.00001 degrees or less in both axes raise nothing.
                    if (Math.Abs(lastLatitudeNotified - currentLatitude) > 0.00001
                        || Math.Abs(lastLongitudeNotified - currentLongitude) > 0.00001)
                    {
                        OnLocationChanged?.Invoke(this, new GeolocationLocationChangedEventArgs(new Location(currentLatitude, currentLongitude)));
                        lastLatitudeNotified = currentLatitude;
                        lastLongitudeNotified = currentLongitude;
                    }
                });
            }
        }, delayInMilliseconds: 3000, intervalInMilliseconds: 3000);
    }

    private void Geolocation_ListeningFailed(object sender, GeolocationListeningFailedEventArgs e)
    {
    }

    public void StopTrackingLocation()
    {
        try
        {
            Geolocation.LocationChanged -= DeviceLocationHook_LocationUpdated;
            Geolocation.ListeningFailed -= Geolocation_ListeningFailed;
            SafeStopListeningForeground();
        }
        catch (Exception ex)
        {
        }
        // The timer is stopped after the handlers are removed and listening is stopped.
        if (localizationTimerHook is not null)
            localizationTimerHook.StopTimer();
    }

    private void DeviceLocationHook_LocationUpdated(object sender, GeolocationLocationChangedEventArgs e)
    {
        NewLocationReceived(e.Location);
    }

    private async Task TriggerLastLocation()
    {
        var request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(5));
        var location = await Geolocation.Default.GetLocationAsync(request);
        if (location != null)
            NewLocationReceived(location);
    }

    private void NewLocationReceived(Location location)
    {
        // The fix is only recorded here; subscribers are told on the next timer tick.
        lastLocationUpdatedTime = DateTime.Now;
        locationUpdated = true;
        currentLatitude = location.Latitude;
        currentLongitude = location.Longitude;
    }

    public Location CurrentLocation()
    {
        // Returns null until a first fix has been received.
        return locationUpdated ? new Location(currentLatitude, currentLongitude) : null;
    }
}
