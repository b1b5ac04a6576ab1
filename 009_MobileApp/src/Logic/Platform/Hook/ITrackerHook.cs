namespace MobileApp.Logic.Platform.Hook
{
    /// <summary>
    /// Interface to manage Google Analytics if needed
    /// </summary>
    public interface ITrackerHook
    {
        /// <summary>
        /// Searches for a event in analytics
        /// <param name="eventCategory">Events categories</param>
        /// </summary>
        /// <param name="eventName">Name of track destination - screen only for now</param>
        /// <param name="eventDetail">Additional information (Detail screen name)</param>
        void TrackEvent(string eventCategory, string eventName, string eventDetail);

        /// <summary>
        /// Searches for a view in analytics
        /// </summary>
        /// <param name="screenName">Name of screen</param>
        void TrackViewDisplay(string screenName);

        /// <summary>
        /// Initializes the analytics.
        /// </summary>
        /// <param name="trackingId">The tracker identifier.</param>
        /// <remarks>
        /// To optain a tracking Id:
        /// Go to : https://analytics.google.com/analytics/web/#management/Settings
        /// When your are connected, your have to create a project, and choose "mobile application". 
        /// </remarks>
        void InitializeInsights(string trackingId);

        /// <summary>
        /// Initializes the analytics.
        /// </summary>
        /// <param name="trackingId">The tracker identifier.</param>
        /// <remarks>
        /// To optain a tracking Id:
        /// Go to : https://analytics.google.com/analytics/web/#management/Settings
        /// When your are connected, your have to create a project, and choose "mobile application". 
        /// </remarks>
        void InitializeAnalytics(string trackingId);
    }
}
