namespace MobileApp.Logic.Platform.Hook
{
    /// <summary>
    /// Thee AR (augmented reality) hook allows to obtain informations from device
    /// </summary>
    public interface IARHook
    {
        /// <summary>
        /// Gets the rotation(X, Y) of the device
        /// </summary>
        /// <value>
        /// The rotation.
        /// </value>
        double[] Rotation { get;}

        /// <summary>
        /// Gets a value indicating whether [GPS available].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [GPS available]; otherwise, <c>false</c>.
        /// </value>
        bool GpsAvailable { get; }

        /// <summary>
        /// Gets a value indicating whether [GPS is ready].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [GPS is ready]; otherwise, <c>false</c>.
        /// </value>
        bool GpsReady { get; }

        /// <summary>
        /// Gets the latitude.
        /// </summary>
        /// <value>
        /// The latitude.
        /// </value>
        double Latitude { get; }

        /// <summary>
        /// Gets the longitude.
        /// </summary>
        /// <value>
        /// The longitude.
        /// </value>
        double Longitude { get; }

        /// <summary>
        /// Gets the altitude.
        /// </summary>
        /// <value>
        /// The altitude.
        /// </value>
        double Altitude { get; }

        /// <summary>
        /// Gets the heading.
        /// </summary>
        /// <value>
        /// The heading.
        /// </value>
        double Heading { get; }

        /// <summary>
        /// Gets the elevation.
        /// </summary>
        /// <value>
        /// The elevation.
        /// </value>
        double Elevation { get; }

        /// <summary>
        /// Starts the motion update.
        /// </summary>
        void StartMotionUpdate();

        /// <summary>
        /// Stops the motion update.
        /// </summary>
        void StopMotionUpdate();

        /// <summary>
        /// Starts the heading and location update.
        /// </summary>
        void StartHeadingAndLocationUpdate();

        /// <summary>
        /// Stops the heading and location update.
        /// </summary>
        void StopHeadingAndLocationUpdate();

        /// <summary>
        /// Gets the height of the device.
        /// </summary>
        /// <returns>The height of the device</returns>
        double DeviceHeight();

        /// <summary>
        /// Gets the width of the device.
        /// </summary>
        /// <returns>The width of the device</returns>
        double DeviceWidth();

        /// <summary>
        /// Gest the navigation bar height.
        /// </summary>
        /// <returns>The height in a double of the navigation bar</returns>
        double NavigationBarHeight();
    }
}
