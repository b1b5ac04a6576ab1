/*
 * Shows a device camera's live preview on a surface view and passes each picture taken, with the
 * rotation that makes it upright, to a registered callback. Open waits for the camera permission,
 * picks a camera, works out the rotation and starts the preview. The preview runs only once the
 * camera is open and the surface exists; whichever of Open and SurfaceCreated comes last starts
 * it. TakePicture pauses the preview until OnPictureTaken hands the picture on and restarts it.
 * CameraPreview2 sets the screen's orientation and full-screen flag before running the same Open.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using MobileApp.Droid.Camera;
using MobileApp.Ui.Controls;
using HardwareCamera = Android.Hardware.Camera;

namespace MobileApp.Droid.Control.CameraControl
{
    /// <summary>
    /// Told of each picture the preview takes, as JPEG bytes with the rotation that turns them upright.
    /// </summary>
    public interface ICameraPreviewCallback
    {
        void OnPreviewFrame(byte[] data, int rotation);
    }

    /// <summary>
    /// A native camera preview that CameraPreviewRenderer hosts.
    /// </summary>
    public interface ICameraPreview : IDisposable
    {
        bool IsPreviewing { get; }

        void Open(IntPtr owner, CameraOptions camera);

        void SetPreviewCallbackInstance(ICameraPreviewCallback callback);

        void TakePicture();
    }

    /// <summary>
    /// The preview of the device camera on a surface view: opened once the camera permission is granted; a
    /// picture goes to the callback and the preview starts again.
    /// </summary>
    public class CameraPreview1 : ViewGroup, ICameraPreview, ISurfaceHolderCallback, HardwareCamera.IPictureCallback
    {
        private readonly SurfaceView surfaceView;
        private HardwareCamera camera;
        private ICameraPreviewCallback callback;
        private bool surfaceReady;
        private int rotation;

        public CameraPreview1(Context context) : base(context)
        {
            surfaceView = new SurfaceView(context);
            AddView(surfaceView);
            surfaceView.Holder.AddCallback(this);
        }

        public bool IsPreviewing { get; private set; }

        public virtual async void Open(IntPtr owner, CameraOptions cameraOption)
        {
            var activity = Context as Activity ?? MainActivity.Instance;
            // A camera that is already open makes a second Open return at once. If the permission
            // is refused, camera stays null and StartPreview does nothing.
            if (camera != null || !await PermissionsHandler.RequestAsync(activity, Android.Manifest.Permission.Camera))
            {
                return;
            }

            // The first camera facing the wanted way, else the first camera.
            var wanted = cameraOption == CameraOptions.Front ? HardwareCamera.CameraFacing.Front : HardwareCamera.CameraFacing.Back;
            var info = new HardwareCamera.CameraInfo();
            int cameraId = 0;
            // The loop runs downward, so the lowest matching index is the one kept. When no camera
            // faces the wanted way, cameraId stays 0.
            for (int i = HardwareCamera.NumberOfCameras - 1; i >= 0; i--)
            {
                HardwareCamera.GetCameraInfo(i, info);
                if (info.Facing == wanted)
                {
                    cameraId = i;
                }
            }

            // The loop leaves info holding camera 0's data, so info is read again for the chosen
            // camera.
            HardwareCamera.GetCameraInfo(cameraId, info);
            camera = HardwareCamera.Open(cameraId);

            // The sensor is mounted at info.Orientation degrees; the display turns by the screen's rotation.
            int displayDegrees = (int)activity.WindowManager.DefaultDisplay.Rotation * 90;
            // Example: a back camera mounted at 90 with the display at rotation 1 (90 degrees)
            // gives (90 - 90 + 360) % 360 = 0. A front camera at 270 with the display at 0 gives
            // 270, and the display orientation becomes (360 - 270) % 360 = 90 to undo the
            // mirroring.
            rotation = info.Facing == HardwareCamera.CameraFacing.Front
                ? (info.Orientation + displayDegrees) % 360
                : (info.Orientation - displayDegrees + 360) % 360;
            camera.SetDisplayOrientation(info.Facing == HardwareCamera.CameraFacing.Front ? (360 - rotation) % 360 : rotation);
            StartPreview();
        }

        public void SetPreviewCallbackInstance(ICameraPreviewCallback callback)
        {
            this.callback = callback;
        }

        public void TakePicture()
        {
            if (!IsPreviewing)
            {
                return;
            }

            // The flag is cleared before the call, so a second tap before the picture arrives
            // returns early instead of asking the camera again.
            IsPreviewing = false;
            camera.TakePicture(null, null, this);
        }

        public void OnPictureTaken(byte[] data, HardwareCamera camera)
        {
            // The rotation is the one worked out by the last Open.
            callback?.OnPreviewFrame(data, rotation);
            StartPreview();
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            surfaceReady = true;
            // If Open has not yet set camera, this call returns early and Open starts the preview
            // later.
            StartPreview();
        }

        public void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height)
        {
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            surfaceReady = false;
            // Without a surface the camera has nowhere to draw, so the preview stops until a new
            // surface is created.
            StopPreview();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // The surface fills the whole group, at its local origin.
            surfaceView.Layout(0, 0, r - l, b - t);
        }

        protected override void Dispose(bool disposing)
        {
            // The camera is stopped and released only on an explicit dispose; setting it to null
            // also lets a later Open reopen it.
            if (disposing && camera != null)
            {
                StopPreview();
                camera.Release();
                camera = null;
            }

            base.Dispose(disposing);
        }

        private void StartPreview()
        {
            if (camera == null || !surfaceReady)
            {
                return;
            }

            camera.SetPreviewDisplay(surfaceView.Holder);
            camera.StartPreview();
            IsPreviewing = true;
        }

        private void StopPreview()
        {
            camera?.StopPreview();
            IsPreviewing = false;
        }
    }

    /// <summary>
    /// The preview used from API 21: the same camera, and the screen held as the renderer asks (the whole
    /// screen, upright) while it is open.
    /// </summary>
    public class CameraPreview2 : CameraPreview1
    {
        private readonly bool lockFullScreen;
        private readonly bool lockPortrait;

        public CameraPreview2(Context context, bool lockFullScreen, bool lockPortrait) : base(context)
        {
            this.lockFullScreen = lockFullScreen;
            this.lockPortrait = lockPortrait;
        }

        public override void Open(IntPtr owner, CameraOptions cameraOption)
        {
            var activity = Context as Activity ?? MainActivity.Instance;
            // These screen settings are applied before the base opens the camera, and nothing in
            // this class undoes them.
            if (lockPortrait)
            {
                activity.RequestedOrientation = ScreenOrientation.Portrait;
            }

            if (lockFullScreen)
            {
                activity.Window.AddFlags(WindowManagerFlags.Fullscreen);
            }

            base.Open(owner, cameraOption);
        }
    }
}
