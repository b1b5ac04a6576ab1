/*
 * Holds one shared instance, created on first read of the static property, whose public dictionary
 * maps string keys to timestamps; Trackers starts empty and can be replaced through its setter.
 */
namespace MobileApp.Logic.Helpers;

public class AnalyticsTrackingHelper
{
    private static AnalyticsTrackingHelper sharedAnalyticsTrackingHelper;
    public Dictionary<string, DateTime> Trackers { get; set; }

    public static AnalyticsTrackingHelper SharedAnalyticsTrackingHelper
    {
        get
        {
            if (sharedAnalyticsTrackingHelper == null)
            {
                sharedAnalyticsTrackingHelper = new AnalyticsTrackingHelper();
            }

            return sharedAnalyticsTrackingHelper;
        }
    }

    public AnalyticsTrackingHelper()
    {
        Trackers = new Dictionary<string, DateTime>();
    }
}
