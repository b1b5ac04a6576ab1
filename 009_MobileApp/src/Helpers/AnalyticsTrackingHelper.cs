/*
 * Keeps one lazily created, app-wide instance holding a dictionary of string keys to DateTime
 * values; callers reach it through SharedAnalyticsTrackingHelper.Trackers.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Helpers
{
    /// <summary>
    /// Shared store of analytics tracking entries.
    /// </summary>
    public class AnalyticsTrackingHelper
    {
        #region constructor

        /// <summary>
        /// Inits this instance.
        /// </summary>
        public AnalyticsTrackingHelper()
        {
            // Each instance gets its own empty dictionary, so entries added to an instance built
            // with new are not visible through the shared property.
            Trackers = new Dictionary<string, DateTime>();
        }

        #endregion

        #region properties

        /// <summary>
        /// Assigned only by the SharedAnalyticsTrackingHelper getter; stays null until that getter
        /// is first read.
        /// </summary>
        private static AnalyticsTrackingHelper sharedAnalyticsTrackingHelper;

        public Dictionary<string, DateTime> Trackers { get; set; }

        #endregion

        #region Singleton methods

        /// <summary>
        /// Shareds the analytics tracking helper.
        /// </summary>
        /// <value>The shared analytics tracking helper.</value>
        public static AnalyticsTrackingHelper SharedAnalyticsTrackingHelper
        {
            get
            {
                // The first read creates the instance and every later read returns that same
                // object.
                if (sharedAnalyticsTrackingHelper == null)
                {
                    sharedAnalyticsTrackingHelper = new AnalyticsTrackingHelper();
                }

                return sharedAnalyticsTrackingHelper;
            }
        }

        #endregion
    }
}
