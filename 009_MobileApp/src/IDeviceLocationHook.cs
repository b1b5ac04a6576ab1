namespace MobileApp
{
	using MobileApp.Logic.Platform.Hook;
    using System;

    /// <summary>
    /// Interface for GPS and Location.
    /// The hooks will be implemented in all OS.
    /// It's needed to prepare the device with the right permissions, common function and so on.
    /// </summary>
    public interface IDeviceLocationHook
    {
        /// <summary>
        /// Prepares the location - define permission
        /// </summary>
        void PrepareLocation();

        /// <summary>
        /// Defines the precision of the localization
        /// </summary>
        /// <param name="distanceInMeter">The GPS trigger shift in meter distance</param>
        /// <param name="timeMinimalIntervalInMs">The minimal time interval.</param>
        void DefinePrecision(int distanceInMeter, int timeMinimalIntervalInMs);

        /// <summary>
        /// Starts updating the location continuously
        /// </summary>
        /// <returns>The instance which calls it</returns>
        /// <remarks>
        /// Every location update coming from the GPS is stored here as 
        /// read-only object. Optional you can give a distance to listen and a minimal time.
        /// iOS: DistanceInMeter is defined in Position.DistanceFilter
        /// </remarks>
        int StartUpdatingLocation();

        /// <summary>
        /// Stops the updating of the location
        /// </summary>
        /// <param name="instanceCaller">The caller where to stop the location</param>
        void StopUpdatingLocation(int instanceCaller);

        /// <summary>
        /// Resets the device location instances (removed all - usefull when app next come in foreground with timer)
        /// </summary>
        void ResetDeviceLocationInstances();

        /// <summary>
        /// Occured when location updates
        /// </summary>
        event EventHandler<LocationEventArgs> LocationUpdated;

        /// <summary>
        /// Activates the background tracking.
        /// </summary>
        /// <param name="instanceCaller">The caller where to activate the location</param>
        void ActivateBackgroundTracking(int instanceCaller);

        /// <summary>
        /// Stops the background tracking.
        /// </summary>
        /// <param name="instanceCaller">The caller where to stop the location</param>
        void StopBackgroundTracking(int instanceCaller);

        /// <summary>
        /// Displays the android notification. (title and subtitle)
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="subtitle">The subtitle.</param>
        void DisplayNotificationText(string title, string subtitle);

        /// <summary>
        /// Determines whether the Location is activated on device.
        /// </summary>
        /// <param name="always">if set to <c>true</c> [always].</param>
        /// <returns>
        ///   <c>true</c> if [is location activated on device] [the specified always]; otherwise, <c>false</c>.
        /// </returns>
        bool IsLocationActivatedOnDevice(bool always);
    }
}
