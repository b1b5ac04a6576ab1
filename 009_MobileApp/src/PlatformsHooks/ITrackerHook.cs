namespace MobileApp.PlatformsHooks
{
    /// <summary>
    /// hook for usage tracking
    /// </summary>
    public interface ITrackerHook
    {
        /// <summary>
        /// Sets up the insights tracker with its own id.
        /// </summary>
        void InitializeInsights(string trackingId);
        /// <summary>
        /// Sets up the analytics tracker; both initializers may run with different ids.
        /// </summary>
        void InitializeAnalytics(string trackingId);
        /// <summary>
        /// Indicates that a screen has been viewed
        /// </summary>
        /// <param name="screenName"></param>
        void TrackViewDisplay(string screenName);
        /// <summary>
        /// Indicates that an event has occured on a view
        /// </summary>
        /// <param name="eventCategory"></param>
        /// <param name="eventName"></param>
        /// <param name="eventDetail"></param>
        void TrackEvent(string eventCategory, string eventName, string eventDetail);
    }
}
