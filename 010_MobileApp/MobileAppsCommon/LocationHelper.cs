/*
 * Wraps the cross-platform permission and geolocator plugins. CheckPermissions prompts the user
 * only when the permission is not already granted. ToggleLocationTracking attaches the caller's
 * handlers and starts listening, or detaches them and stops. TrackingEnabled keeps either step
 * from running twice.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace MobileApps.Common
{
    /// <summary>The device's position for the app: permission checks and tracking through the geolocator.</summary>
    public static class LocationHelper
    {
        /// <summary>
        /// Set only by ToggleLocationTracking, and stays false when StartListeningAsync reports
        /// that listening did not start.
        /// </summary>
        public static bool TrackingEnabled { get; private set; }

        /// <summary>Whether the app may use the permission, asking the user where it was not granted yet.</summary>
        public static async Task<bool> CheckPermissions(Permission permission, string platform)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                results.TryGetValue(permission, out status);
            }
            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// status is the wanted state: true asks to start tracking, false asks to stop.
        /// </summary>
        public static async Task ToggleLocationTracking(string platform, bool status, EventHandler<PositionEventArgs> positionChanged, EventHandler<PositionErrorEventArgs> positionError)
        {
            var locator = CrossGeolocator.Current;
            // Starts only when not already tracking, so the handlers are never attached twice. A
            // stop request while not tracking does nothing.
            if (status && !TrackingEnabled)
            {
                locator.PositionChanged += positionChanged;
                locator.PositionError += positionError;
                // Asks for updates at least 30 seconds apart and after at least 50 metres of
                // movement.
                TrackingEnabled = await locator.StartListeningAsync(TimeSpan.FromSeconds(30), 50);
            }
            else if (!status && TrackingEnabled)
            {
                // Removal matches by delegate, so the caller must pass the same handlers it passed
                // at start.
                locator.PositionChanged -= positionChanged;
                locator.PositionError -= positionError;
                await locator.StopListeningAsync();
                TrackingEnabled = false;
            }
        }
    }
}
