/*
 * Counts running activities in a static counter: the first start begins location tracking if
 * always-on tracking is enabled, and returning to zero stops it.
 */
namespace MobileApp.Android
{
	public class ActiveActivitiesTracker
	{
		public static int ActiveActivities = 0;
		public static void activityStarted()
		{  if (ActiveActivities == 0)
			{
				if (App.LocationServiceAlwaysRunning && (!App.locationServiceStarted))
				{
					App.StartLocationTracking (null);
				}	
			}
			ActiveActivities++;
		}
		public static void activityStopped()
		{
			ActiveActivities--;
			if (ActiveActivities == 0)
			{
				App.StopLocationTracking (null);
			}
		}

	}
}
