using System;
using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// Live view of a camera. The platform renderer (010 Droid CameraPreviewRenderer) opens Camera,
    /// answers PictureRequested with a JPEG in RequestedPicture and then calls OnPictureTaken.
    /// </summary>
    public class CameraPreview : View
    {
        public static readonly BindableProperty CameraProperty =
            BindableProperty.Create(nameof(Camera), typeof(CameraOptions), typeof(CameraPreview), CameraOptions.Rear);

        public event EventHandler PictureRequested;

        public event EventHandler PictureTaken;

        public CameraOptions Camera
        {
            get { return (CameraOptions)GetValue(CameraProperty); }
            set { SetValue(CameraProperty, value); }
        }

        /// <summary>
        /// The last picture taken, as JPEG bytes.
        /// </summary>
        public byte[] RequestedPicture { get; set; }

        public void OnPictureTaken()
        {
            PictureTaken?.Invoke(this, EventArgs.Empty);
        }
    }
}
