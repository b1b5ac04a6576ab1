namespace MobileApp.Logic.Platform.Hook
{
	using System;
	using System.Collections.Generic;
	using MobileApp.Common.ApiContainer;
	using MobileApp.Common.Enums;
	using MobileApp.Common.Helper;

	/// <summary>
	/// Beacon hook need to implement in every device type
	/// </summary>
	public interface IBeaconHook
	{
		/// <summary>
		/// Subscribe before calling IsReadyForRanging, because that call may start ranging and
		/// raise this event straight away.
		/// </summary>
		event EventHandler<EventArgs> ReadyForRanging;

		#region Beacon Darwin events

		event EventHandler<BeaconRegionEventArgs> BeaconRegionEntered;

		event EventHandler<BeaconRegionEventArgs> BeaconRegionLeft;

		/// <summary>
		/// Active-beacon results come through two events that share BeaconEventArgs.
		/// UseOnlyCustomBeaconEvents is the switch for lighter eventing.
		/// </summary>
		event EventHandler<BeaconEventArgs> DidRangeActiveBeacons;

        event EventHandler<BeaconEventArgs> DidRangeNewActiveBeacons;

        /// <summary>
        /// Region state reports arrive separately from the entered and left events, so a handler on
        /// only one of them sees part of the picture.
        /// </summary>
        event EventHandler<BeaconRegionStateEventArgs> DidDetermineRegionState;

        #endregion

        /// <summary>
        /// Log event (text)
        /// </summary>
        event EventHandler<StringEventArgs> LogEvent;

		/// <summary>
		/// Defines the major and minors for regions and identifier.
		/// </summary>
		/// <param name="major">The major.</param>
		/// <param name="minors">The minors.</param>
		void DefineMajorAndMinorsForRegions(string major, IList<string> minors);

        /// <summary>
        /// Resets the beacons backend state.
        /// </summary>
        void ResetState();

        /// <summary>
        /// Use only the custom beacon events - add more light Eventing instead of nice Eventing.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use only custom beacon events]) otherwise, <c>false</c>.
        /// </value>
        bool UseOnlyCustomBeaconEvents { get; set; }

		/// <summary>
		/// Gets the shared instance (like service allocation, so not dependency injecting)
		/// </summary>
		/// <value>
		/// The get shared instance.
		/// </value>
		IBeaconHook GetSharedInstance { get;}

		/// <summary>
		/// Gets or sets the regions.
		/// </summary>
		/// <value>
		/// The regions.
		/// </value>
		BeaconRegionContent[] Regions { get; set; }

		/// <summary>
		/// Gets the bluetooth infos.
		/// </summary>
		/// <value>
		/// The bluetooth infos.
		/// </value>
		BluetoothInfo BluetoothInfo { get;}

		/// <summary>
		/// Starts the monitor beacons in region.
		/// </summary>
		void StartMonitoringBeacons();

		/// <summary>
		/// Stops the beacons monitoring.
		/// </summary>
		void StopMonitoringBeacons();

		/// <summary>
		/// Check and starts the beacon ranging when other components saids "it's ready".
		/// </summary>
		void IsReadyForRanging();

		/// <summary>
		/// Checks the request of detection for foreground, background or using request native process
		/// </summary>
		void CheckRequestDetectionForegroundBackground();

		/// <summary>
		/// Checks the permissions - always natively.
		/// </summary>
		void CheckPermissionsAlwaysNatively();
	}
}
