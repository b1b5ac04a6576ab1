/*
 * Holds the app's location state in one shared instance reached through Current, and starts or
 * stops geolocator tracking on a background task through MobileAppHelper.ToggleLocationTracking.
 * Start and stop pass the same two static handlers. Position updates flow into CurrentLocation,
 * whose setter also rebuilds the latitude-longitude string and the UTC update time. Each call is
 * skipped when LocationHelper.TrackingEnabled already matches the requested state.
 */
using Android.App;
using Android.Content;
using MobileApp.Android.Helpers;
using MobileApp.Android.Models;
using MobileApps.Common;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;


namespace MobileApp.Android
{
	public class App
	{
		#region Static fields and properties

		public static bool LocationServiceAlwaysRunning = false;
		protected static readonly string logTag = "App";
		private static App current = new App();

		public static Context Context => global::Android.App.Application.Context;

		public static App Current
		{
			get { return App.current; }
		}

		#endregion

		#region Instance fields and properties

		public ActiveTab activeTab = ActiveTab.Home;
		private string _currentLatLng;
		/// <summary>
		/// Null until the first position arrives, then set in UTC by the CurrentLocation setter.
		/// </summary>
		public DateTime? CurrentLocationLastUpdated;
		private Position _currentLocation;
		public static bool locationServiceStarted = false;
		public string CurrentLatLng
		{
			get
			{
				return this._currentLatLng;
			}
			set
			{
				this._currentLatLng = value;
			}
		}

		public Position CurrentLocation
		{
			get
			{
				return this._currentLocation;
			}
			set
			{
				// Uses six decimals, so 52.52 and 13.405 become "52.520000,13.405000". A null
				// position clears the string but still stamps the update time.
				Current.CurrentLatLng = value != null ? string.Format("{0:f6},{1:f6}", value.Latitude, value.Longitude) : null;
				Current.CurrentLocationLastUpdated = DateTime.UtcNow;
				this._currentLocation = value;
			}
		}

		#endregion

		#region Constructors and Destructors

		protected App()
		{
		}

		#endregion

		public static void StartLocationTracking(Activity parentActivity)
		{
			App.locationServiceStarted = true;
			try
			{
				Log.Debug(logTag, "StartLocationTracking");
				if (LocationHelper.TrackingEnabled == false)
				{

					// The task is not awaited, so this method returns before tracking starts, and
					// exceptions thrown inside the task do not reach the catch below.
					var task = Task.Run(async () =>
					{
						await MobileAppHelper.ToggleLocationTracking(parentActivity
								  , true
								  , CrossGeolocator_Current_PositionChanged
								  , CrossGeolocator_Current_PositionError);

					});

				}
			}
			catch (Exception ex)
			{
				Log.Error("Could not start location service.", ex.ToString(), false);
			}
			finally
			{
				App.locationServiceStarted = false;
			}
		}

		public static void StopLocationTracking(Action finishCallback = null)
		{
			try
			{
				Log.Debug(logTag, "StopLocationTracking");
				if (LocationHelper.TrackingEnabled)
				{

					var task = Task.Run(async () =>
					{
						await MobileAppHelper.ToggleLocationTracking(null
	   , false
	   , CrossGeolocator_Current_PositionChanged
	   , CrossGeolocator_Current_PositionError);

						// Runs on the background task after the toggle completes, and never runs
						// when tracking was already off.
						finishCallback?.Invoke();
					});


				}
			}
			catch (Exception ex)
			{
				Log.Error("Could not stop location service.", ex.ToString(), false);
			}
			finally
			{
				App.locationServiceStarted = false;
			}
		}


		static void CrossGeolocator_Current_PositionError(object sender, PositionErrorEventArgs e)
		{
			Log.Debug("Get location error: " + e.Error);
		}

		static void CrossGeolocator_Current_PositionChanged(object sender, PositionEventArgs e)
		{
			// Goes through the setter so CurrentLatLng and the timestamp are updated before the
			// log line reads them.
			App.Current.CurrentLocation = e.Position;
			Log.Debug(logTag, $"** [App] GPS ADDRESS RETRIEVED ** {App.Current.CurrentLatLng}");
		}
	}
}
