/*
 * Android implementation of the AR platform hook: it turns accelerometer and magnetometer readings
 * into a heading and an elevation, builds a rotation matrix, and tracks the device position from
 * the GPS and network location providers. StartMotionUpdate registers this object for sensor
 * events, and OnSensorChanged then updates the shared heading, elevation and rotation fields that
 * the read-only properties expose. StartHeadingAndLocationUpdate subscribes to location fixes, and
 * OnLocationChanged stores the position and builds a GeomagneticField whose declination later
 * sensor events add to the heading. The remaining helpers report screen and navigation bar sizes
 * in density-independent units.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Hardware;
using global::Android.Util;
using global::Android.Graphics;
using Java.IO;
using Android.Locations;
using System.Linq;
using MobileApp.Logic.Platform.Hook;

namespace MobileApp.Droid.Hook
{
    /// <summary>
    /// One instance acts as both the sensor listener and the location listener, so the Stop methods
    /// unregister this same object from each manager.
    /// </summary>
    public class ARHook : Java.Lang.Object, IARHook, ISensorEventListener, ILocationListener
    {
        private SensorManager sensorManager;

        private LocationManager locationManager;
        private string locationProvider;
        private Location currentLocation;

        /// <summary>
        /// Stays null until the first accepted location fix; until then the heading is measured
        /// against magnetic north rather than true north.
        /// </summary>
        GeomagneticField geomagneticField;
        /// <summary>
        /// Set once a GPS fix arrives so that later network fixes do not overwrite the more precise
        /// position; cleared again when the GPS provider is disabled.
        /// </summary>
        private bool ignoreNetworkPositions = false;
        private bool networkPositionIsDisabled = false;
        private bool gpsPositionIsDisabled = false;

        /// <summary>
        /// Smoothed sensor state: LowPass updates these arrays in place on each event, starting
        /// from zeros.
        /// </summary>
        float[] accelerometer = new float[3];
        float[] magnetic = new float[3];
        double[] quaternion = new double[4];
        /// <summary>
        /// Row-major 3x3 matrix, taken from the rotation vector sensor when one exists and
        /// otherwise from the accelerometer and magnetometer matrix.
        /// </summary>
        double[] rotation = new double[9];

        private bool gpsAvailable = false;
        private bool gpsReady = false;

        private double heading = 0;
        private double elevation = 0;
        private double longitude = 0;
        private double latitude = 0;
        private double altitude = 0;

        bool isNexusDevice;
        bool useGyroscope = false;

        /// <summary>
        /// Returns the live array, so a caller holding it sees its values change as sensor events
        /// arrive.
        /// </summary>
        public double[] Rotation
        {
            get { return rotation; }
        }

        public bool GpsAvailable
        {
            get { return gpsAvailable; }
        }

        public bool GpsReady
        {
            get { return gpsReady; }
        }

        public double Longitude
        {
            get { return longitude; }
        }
        public double Latitude
        {
            get { return latitude; }
        }
        public double Altitude
        {
            get { return altitude; }
        }
        public double Heading
        {
            get { return heading; }
        }
        public double Elevation
        {
            get { return elevation; }
        }

        public void StartMotionUpdate()
        {
            // Chooses which axis remapping OnSensorChanged uses.
            isNexusDevice = Build.Model.ToLower().Contains("nexus");

            sensorManager = (SensorManager)global::Android.App.Application.Context.GetSystemService(Context.SensorService);

            // The rotation vector sensor is registered at Game rate, which delivers events faster
            // than the Ui rate used for the other two sensors.
            Sensor rotationSensor = sensorManager.GetDefaultSensor(SensorType.RotationVector);
            //if device has rotation sensor - lets use it
            if (rotationSensor != null)
            {
                sensorManager.RegisterListener(this, rotationSensor, SensorDelay.Game);
                useGyroscope = true;
            }
            else
            {
                useGyroscope = false;
            }

            // The magnetometer and accelerometer are registered even when a rotation vector sensor
            // exists, because heading and elevation are always computed from them.
            Sensor magFieldsSensor = sensorManager.GetDefaultSensor(SensorType.MagneticField);
            sensorManager.RegisterListener(this, magFieldsSensor, SensorDelay.Ui);
            Sensor accelerometerSensor = sensorManager.GetDefaultSensor(SensorType.Accelerometer);
            sensorManager.RegisterListener(this, accelerometerSensor, SensorDelay.Ui);
        }

        public void StopMotionUpdate()
        {
            if (sensorManager != null)
            {
                // A single call removes every sensor registered for this listener.
                sensorManager.UnregisterListener(this);
            }
        }

        /// <summary>
        /// Runs for events from every registered sensor; whichever sensor fired, each call
        /// recomputes heading and elevation from the latest smoothed accelerometer and magnetic
        /// values.
        /// </summary>
        public void OnSensorChanged(SensorEvent e)
        {
            if (e.Sensor.Type == SensorType.RotationVector)
            {
                float[] rotationMatrix = new float[9];
                SensorManager.GetRotationMatrixFromVector(rotationMatrix, e.Values.ToArray());

                for (int i = 0; i < 9; i++)
                {
                    rotation[i] = (double)rotationMatrix[i];
                }
            }

            if (e.Sensor.Type == SensorType.MagneticField)
            {
                magnetic = LowPass(e.Values.ToArray(), magnetic);
            }

            if (e.Sensor.Type == SensorType.Accelerometer)
            {
                accelerometer = LowPass(e.Values.ToArray(), accelerometer);
            }

            float[] R = new float[9];
            float[] orientation = new float[3];
            SensorManager.GetRotationMatrix(R, null, accelerometer, magnetic);

            float[] adjustedRotationMatrix = new float[9];

            // Remapping with X and Y leaves the matrix unchanged; remapping with X and Z swaps the
            // device's Y and Z axes before the orientation angles are computed.
            if (isNexusDevice)
            {
                SensorManager.RemapCoordinateSystem(R, Android.Hardware.Axis.X, Android.Hardware.Axis.Y, adjustedRotationMatrix);
            }
            else
            {
                SensorManager.RemapCoordinateSystem(R, Android.Hardware.Axis.X, Android.Hardware.Axis.Z, adjustedRotationMatrix);
            }
            SensorManager.GetOrientation(adjustedRotationMatrix, orientation);

            // GetOrientation gives the azimuth in radians within -π to π.
            double azimuth = orientation[0];
            if (geomagneticField != null)
            {
                // Declination is in degrees east of magnetic north; for example, 10° becomes
                // 0.1745 rad added to turn a magnetic bearing into a true one.
                azimuth += (geomagneticField.Declination / 180d) * Java.Lang.Math.Pi;
            }
            // For example, -π/2 (-1.5708) becomes 4.7124 rad, which is 270°.
            if (azimuth < 0)
            { //convert the -PI to PI range into a 0 - 2PI range
                azimuth = (Java.Lang.Math.Pi * 2) + azimuth;
            }

            heading = azimuth;
            // Pitch in radians, within -π/2 to π/2.
            elevation = orientation[1];

            // Without a rotation vector sensor, Rotation is copied from the matrix R before
            // remapping.
            if (!useGyroscope)
            {
                for (var i = 0; i < 9; i++)
                {
                    rotation[i] = (double)R[i];
                }
            }
        }

        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
        }

        public void StartHeadingAndLocationUpdate()
        {
            // Cleared so that callers wait for a fresh fix from this subscription.
            gpsReady = false;
            locationManager = (LocationManager)global::Android.App.Application.Context.GetSystemService(Context.LocationService);
            networkPositionIsDisabled = !locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
            gpsPositionIsDisabled = !locationManager.IsProviderEnabled(LocationManager.GpsProvider);

            //subscribe to location updates
            try
            {
                if (locationManager.IsProviderEnabled(LocationManager.GpsProvider))
                {
                    // A minimum time of 0 ms and a minimum distance of 0 m ask for fixes as often
                    // as the provider produces them.
                    locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 0, 0f, this);
                }
                if (locationManager.IsProviderEnabled(LocationManager.NetworkProvider))
                {
                    locationManager.RequestLocationUpdates(LocationManager.NetworkProvider, 0, 0f, this);
                }
                // gpsAvailable records whether subscribing threw a Java exception, such as the
                // SecurityException thrown when location permission is missing.
                gpsAvailable = true;
            }
            catch (Java.Lang.Exception)
            {
                gpsAvailable = false;
            }
        }

        public void StopHeadingAndLocationUpdate()
        {
            if (locationManager != null)
            {
                // Cancels the subscriptions to both providers at once.
                locationManager.RemoveUpdates(this);
            }
        }

        /// <summary>
        /// After one GPS fix, network fixes are dropped until GPS is disabled; for the sequence
        /// network fix, GPS fix, network fix, only the first two update the position.
        /// </summary>
        public void OnLocationChanged(Location location)
        {
            if (location != null)
            {
                if (location.Provider == "gps")
                {
                    ignoreNetworkPositions = true;
                }

                if (location.Provider == LocationManager.GpsProvider || !ignoreNetworkPositions)
                {
                    currentLocation = location;
                    latitude = location.Latitude;
                    longitude = location.Longitude;
                    altitude = location.Altitude;
                    gpsReady = true;
                    // A new field is built for each accepted fix, using the current time;
                    // OnSensorChanged reads its declination.
                    geomagneticField = new GeomagneticField((float)currentLocation.Latitude, (float)currentLocation.Longitude, (float)currentLocation.Altitude, Java.Lang.JavaSystem.CurrentTimeMillis());
                }
            }
        }

        public void OnProviderDisabled(string provider)
        {
            if (provider == LocationManager.NetworkProvider)
            {
                networkPositionIsDisabled = true;
            }
            if (provider == LocationManager.GpsProvider)
            {
                gpsPositionIsDisabled = true;
                // Accepting network fixes again lets the position keep updating when GPS is
                // switched off.
                ignoreNetworkPositions = false;
            }
        }

        public void OnProviderEnabled(string provider)
        {
            if (provider == LocationManager.NetworkProvider)
            {
                networkPositionIsDisabled = false;
            }
            if (provider == LocationManager.GpsProvider)
            {
                gpsPositionIsDisabled = false;
            }
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }

        /// <summary>
        /// Exponential smoothing: each value moves a quarter of the way toward the new reading. For
        /// example, an output of 0 with input 8 becomes 2, and a second input of 8 makes it 3.5.
        /// The output array is changed in place and returned; a null output returns the input
        /// unchanged.
        /// </summary>
        private float[] LowPass(float[] input, float[] output)
        {
            float ALPHA = 0.25f;

            if (output == null)
            {
                return input;
            }

            for (int i = 0; i < input.Length; i++)
            {
                output[i] = output[i] + ALPHA * (input[i] - output[i]);
            }

            return output;
        }

        /// <summary>
        /// Converts the display height from pixels to dp by dividing by the density; for example,
        /// 1920 px at density 3 gives 640.
        /// </summary>
        public double DeviceHeight()
        {
            int statusBarHeight = 0;
            int resourceId = global::Android.App.Application.Context.Resources.GetIdentifier("status_bar_height", "dimen", "android");

            if (resourceId > 0)
            {
                statusBarHeight = global::Android.App.Application.Context.Resources.GetDimensionPixelSize(resourceId);
            }

            statusBarHeight = 0;

            DisplayMetrics displayMetrics = global::Android.App.Application.Context.Resources.DisplayMetrics;

            // Convert.ToInt32 rounds the float quotient to the nearest whole number, with ties
            // going to the even value.
            return (double)System.Convert.ToInt32((displayMetrics.HeightPixels - statusBarHeight) / displayMetrics.Density);
        }

        public double DeviceWidth()
        {
            DisplayMetrics displayMetrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
            // For example, 1080 px at density 2.625 gives 411.43, which rounds to 411.
            return (double)System.Convert.ToInt32(displayMetrics.WidthPixels / displayMetrics.Density);
        }

        public double NavigationBarHeight()
        {
            int navigationBarHeight = 0;
            // GetIdentifier returns 0 when the system dimension does not exist, leaving the height
            // at 0.
            int resourceId = global::Android.App.Application.Context.Resources.GetIdentifier("navigation_bar_height", "dimen", "android");

            if (resourceId > 0)
            {
                navigationBarHeight = global::Android.App.Application.Context.Resources.GetDimensionPixelSize(resourceId);
            }

            DisplayMetrics displayMetrics = global::Android.App.Application.Context.Resources.DisplayMetrics;

            // For example, 126 px at density 3 gives 42 dp.
            return (double)System.Convert.ToInt32(navigationBarHeight / displayMetrics.Density);
        }
    }
}
