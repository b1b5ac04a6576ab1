/*
 * Creates one shared instance each of the account, app and container-app API services at class
 * initialisation, for static use across the Android code.
 */
using MobileApp.Android.Helpers;
using MobileApps.Common;
using MobileApps.Common.Services;

namespace MobileApp.Android.Services
{
	public static class ApiHelper
	{
		public static AccountApiService AccountApiService = new MobileApps.Common.Services.AccountApiService();
		public static AppApiService AppApiService = new MobileApps.Common.Services.AppApiService();
		public static ContainerAppApiService ContainerAppApiService = new MobileApps.Common.Services.ContainerAppApiService();
	}
}
