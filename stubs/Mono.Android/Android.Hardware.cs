// Stand-in for Mono.Android's Android.Hardware namespace: the sensor manager with the rotation-matrix math
// of the platform, and the legacy camera. The stand-in device has no motion sensors (GetDefaultSensor answers
// null, as on a device without them); its one back camera sees a plain grey scene, so a picture is a grey JPEG.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Hardware
{
    public enum SensorType { Accelerometer = 1, MagneticField = 2, Orientation = 3, Gyroscope = 4, Light = 5, Gravity = 9, LinearAcceleration = 10, RotationVector = 11 }

    public enum SensorDelay { Fastest = 0, Game = 1, Ui = 2, Normal = 3 }

    public enum SensorStatus { NoContact = -1, Unreliable = 0, AccuracyLow = 1, AccuracyMedium = 2, AccuracyHigh = 3 }

    public enum Axis { X = 1, Y = 2, Z = 3, MinusX = 129, MinusY = 130, MinusZ = 131 }

    public class Sensor : Java.Lang.Object
    {
        public Sensor(SensorType type) { Type = type; }
        public SensorType Type { get; }
    }

    public class SensorEvent : Java.Lang.Object
    {
        public SensorEvent(Sensor sensor, IList<float> values) { Sensor = sensor; Values = values; }
        public Sensor Sensor { get; }
        public IList<float> Values { get; }
        public SensorStatus Accuracy { get; set; } = SensorStatus.AccuracyHigh;
    }

    public interface ISensorEventListener : IJavaObject
    {
        void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    public class SensorManager : Java.Lang.Object
    {
        readonly List<(ISensorEventListener listener, Sensor sensor)> registrations = new List<(ISensorEventListener, Sensor)>();

        /// <summary>The stand-in device carries no sensor of any type.</summary>
        public Sensor GetDefaultSensor(SensorType type) => null;

        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay samplingPeriod)
        {
            if (listener == null || sensor == null) return false;
            lock (registrations) registrations.Add((listener, sensor));
            return true;
        }

        public void UnregisterListener(ISensorEventListener listener)
        {
            lock (registrations) registrations.RemoveAll(r => r.listener == listener);
        }

        /// <summary>The rotation matrix (3x3 or 4x4) of a rotation-vector sample (x, y, z[, w]).</summary>
        public static void GetRotationMatrixFromVector(float[] r, float[] rotationVector)
        {
            float q1 = rotationVector[0], q2 = rotationVector[1], q3 = rotationVector[2];
            float q0 = rotationVector.Length >= 4 ? rotationVector[3] : (float)Math.Sqrt(Math.Max(0, 1 - q1 * q1 - q2 * q2 - q3 * q3));
            float sq1 = 2 * q1 * q1, sq2 = 2 * q2 * q2, sq3 = 2 * q3 * q3;
            float q1q2 = 2 * q1 * q2, q3q0 = 2 * q3 * q0, q1q3 = 2 * q1 * q3, q2q0 = 2 * q2 * q0, q2q3 = 2 * q2 * q3, q1q0 = 2 * q1 * q0;
            var m = new[] { 1 - sq2 - sq3, q1q2 - q3q0, q1q3 + q2q0, q1q2 + q3q0, 1 - sq1 - sq3, q2q3 - q1q0, q1q3 - q2q0, q2q3 + q1q0, 1 - sq1 - sq2 };
            SetMatrix(r, m);
        }

        /// <summary>The rotation matrix from gravity and the geomagnetic field; false when the device is in free fall or near the magnetic pole.</summary>
        public static bool GetRotationMatrix(float[] r, float[] i, float[] gravity, float[] geomagnetic)
        {
            float ax = gravity[0], ay = gravity[1], az = gravity[2];
            float ex = geomagnetic[0], ey = geomagnetic[1], ez = geomagnetic[2];
            float hx = ey * az - ez * ay, hy = ez * ax - ex * az, hz = ex * ay - ey * ax;
            var normH = (float)Math.Sqrt(hx * hx + hy * hy + hz * hz);
            var normA = (float)Math.Sqrt(ax * ax + ay * ay + az * az);
            if (normH < 0.1f || normA < 0.1f) return false;
            hx /= normH; hy /= normH; hz /= normH;
            ax /= normA; ay /= normA; az /= normA;
            float mx = ay * hz - az * hy, my = az * hx - ax * hz, mz = ax * hy - ay * hx;
            if (r != null) SetMatrix(r, new[] { hx, hy, hz, mx, my, mz, ax, ay, az });
            if (i != null)
            {
                var invE = 1f / (float)Math.Sqrt(ex * ex + ey * ey + ez * ez);
                var c = (ex * mx + ey * my + ez * mz) * invE;
                var s = (ex * ax + ey * ay + ez * az) * invE;
                SetMatrix(i, new[] { 1, 0, 0, 0, c, s, 0, -s, c });
            }
            return true;
        }

        /// <summary>Rotates the matrix into another coordinate system, naming the device axes that become the world's X and Y.</summary>
        public static bool RemapCoordinateSystem(float[] inR, Axis x, Axis y, float[] outR)
        {
            if (((int)x & 0x7C) != 0 || ((int)y & 0x7C) != 0 || ((int)x & 3) == 0 || ((int)y & 3) == 0 || ((int)x & 3) == ((int)y & 3)) return false;
            int z = (int)x ^ (int)y;
            int xi = ((int)x & 3) - 1, yi = ((int)y & 3) - 1, zi = (z & 3) - 1;
            int axisY = (zi + 1) % 3, axisZ = (zi + 2) % 3;
            if (((xi ^ axisY) | (yi ^ axisZ)) != 0) z ^= 0x80;
            bool sx = (int)x >= 0x80, sy = (int)y >= 0x80, sz = z >= 0x80;
            int stride = inR.Length == 16 ? 4 : 3;
            var source = (float[])inR.Clone();
            for (int j = 0; j < 3; j++)
            {
                int offset = j * stride;
                outR[offset + xi] = sx ? -source[offset] : source[offset];
                outR[offset + yi] = sy ? -source[offset + 1] : source[offset + 1];
                outR[offset + zi] = sz ? -source[offset + 2] : source[offset + 2];
            }
            if (stride == 4) { outR[3] = outR[7] = outR[11] = outR[12] = outR[13] = outR[14] = 0; outR[15] = 1; }
            return true;
        }

        /// <summary>Azimuth, pitch and roll in radians from a rotation matrix.</summary>
        public static float[] GetOrientation(float[] r, float[] values)
        {
            if (r.Length == 9)
            {
                values[0] = (float)Math.Atan2(r[1], r[4]);
                values[1] = (float)Math.Asin(-r[7]);
                values[2] = (float)Math.Atan2(-r[6], r[8]);
            }
            else
            {
                values[0] = (float)Math.Atan2(r[1], r[5]);
                values[1] = (float)Math.Asin(-r[9]);
                values[2] = (float)Math.Atan2(-r[8], r[10]);
            }
            return values;
        }

        static void SetMatrix(float[] target, float[] m)
        {
            if (target.Length == 9) { Array.Copy(m, target, 9); return; }
            for (int row = 0; row < 3; row++) { Array.Copy(m, row * 3, target, row * 4, 3); target[row * 4 + 3] = 0; }
            target[12] = target[13] = target[14] = 0; target[15] = 1;
        }
    }

    /// <summary>The Earth's field at a place and time. The stand-in holds no world magnetic model: the
    /// declination is taken as zero, so magnetic north is true north.</summary>
    public class GeomagneticField : Java.Lang.Object
    {
        public GeomagneticField(float gdLatitudeDeg, float gdLongitudeDeg, float altitudeMeters, long timeMillis) { }
        public float Declination => 0f;
    }

    /// <summary>The legacy camera of the stand-in device: one back camera, mounted at 90 degrees as on most phones.</summary>
    public class Camera : Java.Lang.Object
    {
        const int FrameWidth = 640, FrameHeight = 480;
        readonly int cameraId;
        Camera(int cameraId) { this.cameraId = cameraId; }

        public static int NumberOfCameras => 1;
        public bool IsPreviewing { get; private set; }
        public int DisplayOrientation { get; private set; }

        public static Camera Open(int cameraId)
        {
            if (cameraId < 0 || cameraId >= NumberOfCameras) throw new Java.Lang.RuntimeException("Fail to connect to camera service");
            return new Camera(cameraId);
        }

        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
        {
            cameraInfo.Facing = CameraFacing.Back;
            cameraInfo.Orientation = 90;
        }

        public void SetDisplayOrientation(int degrees) => DisplayOrientation = degrees;
        public void SetPreviewDisplay(Android.Views.ISurfaceHolder holder) { }
        public void StartPreview() => IsPreviewing = true;
        public void StopPreview() => IsPreviewing = false;
        public void Release() => IsPreviewing = false;

        /// <summary>Takes a picture: the JPEG callback gets the frame the camera sees; the preview stops, as on a device.</summary>
        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
        {
            if (!IsPreviewing) throw new Java.Lang.RuntimeException("takePicture failed");
            IsPreviewing = false;
            shutter?.OnShutter();
            byte[] frame;
            using (var bitmap = new SkiaSharp.SKBitmap(FrameWidth, FrameHeight))
            {
                bitmap.Erase(new SkiaSharp.SKColor(128, 128, 128));
                using var data = bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, 90);
                frame = data.ToArray();
            }
            jpeg?.OnPictureTaken(frame, this);
        }

        public enum CameraFacing { Back = 0, Front = 1 }

        public class CameraInfo : Java.Lang.Object
        {
            public CameraFacing Facing { get; set; }
            public int Orientation { get; set; }
        }

        public interface IShutterCallback : IJavaObject { void OnShutter(); }

        public interface IPictureCallback : IJavaObject { void OnPictureTaken(byte[] data, Camera camera); }
    }
}
