/*
 * Hosts a native camera preview for the CameraPreview element and turns a picture request into
 * JPEG bytes on that element. OnElementChanged builds the preview view once, opens the element's
 * camera and subscribes to PictureRequested. OnCameraPictureRequested sets isPictureRequested and
 * starts a capture. The next OnPreviewFrame call clears the flag, resizes and rotates the frame,
 * stores the result in RequestedPicture and calls OnPictureTaken.
 */
using System;
using Android.Content;
using Android.Hardware;
using Android.OS;
using MobileApp.Droid.Hook;
using MobileApp.Droid.Control.CameraControl;
using Xamarin.Forms.Platform.Android;
using MobileApp.Ui.Controls;

namespace MobileApp.Droid.Control
{
    public class CameraPreviewRenderer : ViewRenderer<CameraPreview, global::Android.Views.ViewGroup>, ICameraPreviewCallback
    {
        Context context;
        ICameraPreview cameraPreview;
        bool isPictureRequested;

        public CameraPreviewRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CameraPreview> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                // API level 21 and above get CameraPreview2 and older versions get CameraPreview1;
                // the view is built only while Control is null, so later element changes reuse it.
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    cameraPreview = new CameraPreview2(Context, lockFullScreen: false, lockPortrait: false);
                }
                else
                {
                    cameraPreview = new CameraPreview1(Context);
                }

                SetNativeControl(cameraPreview as global::Android.Views.ViewGroup);
            }

            if (e.OldElement != null)
            {
                e.OldElement.PictureRequested -= OnCameraPictureRequested;
            }

            // The camera is opened with this renderer's handle and the element's Camera value, and
            // the renderer registers itself as the frame callback so OnPreviewFrame receives
            // frames.
            if (e.NewElement != null)
            {
                (Control as ICameraPreview).Open(this.Handle, e.NewElement.Camera);
                Element.PictureRequested += OnCameraPictureRequested;
                cameraPreview.SetPreviewCallbackInstance(this);
            }
        }

        private void OnCameraPictureRequested(object sender, EventArgs e)
        {
            // Requests that arrive while the preview is not running are dropped, and the element
            // gets no callback.
            if (cameraPreview.IsPreviewing)
            {
                isPictureRequested = true;
                cameraPreview.TakePicture();
            }
        }

        public void OnPreviewFrame(byte[] data, int rotation)
        {
            // Frames arriving while no picture is requested are ignored, and clearing the flag
            // first means one request yields one picture.
            if (isPictureRequested)
            {
                isPictureRequested = false;

                var height = 1080;
                var width = -1;

                // For rotation 0 or 180 the target is 1080 high with width -1; for 90 or 270 the
                // values swap to width 1080 and height -1 before Rotate is applied.
                if (rotation == 90 || rotation == 270)
                {
                    height = -1;
                    width = 1080;
                }

                var imageHook = new ImageHook();

                // Switch height and width for landscape
                var cameraData = imageHook.Resize(data, height, width, Logic.Platform.Hook.ImageFormat.Jpeg, 99);
                // Both steps encode JPEG at quality 99.
                cameraData = imageHook.Rotate(cameraData, rotation, Logic.Platform.Hook.ImageFormat.Jpeg, 99);
                Element.RequestedPicture = cameraData;
                Element.OnPictureTaken();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            cameraPreview.Dispose();
        }
    }
}
