/*
 * Asks the system gallery for one image, decodes it and shrinks it through
 * AndroidHelper.ReduceBitmap to the upload limit. It then hands the JPEG bytes to
 * DeviceMediaPickerHook. A cancel, another request code or a result without a URI reports
 * MediaCancel instead, and the activity finishes after either report.
 */
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using MobileApp.Droid.Helpers;
using MobileApp.Droid.Hook;

namespace MobileApp.Droid.ActivitySpecial
{
    /// <summary>
    /// Lets the user pick one picture from the gallery and hands it to DeviceMediaPickerHook as a JPEG that
    /// fits the upload size.
    /// </summary>
    [Activity(Label = "", Exported = false)]
    public class PicturePickerActivity : Activity
    {
        private const int PickPictureRequestCode = 1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // On recreation the gallery is already open, so it is not started again; its result
            // still arrives in OnActivityResult.
            if (savedInstanceState == null)
            {
                StartActivityForResult(new Intent(Intent.ActionPick, Android.Provider.MediaStore.Images.Media.ExternalContentUri), PickPictureRequestCode);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok && requestCode == PickPictureRequestCode && data?.Data != null)
            {
                byte[] picture = null;
                // The picture is decoded whole before any reduction takes place.
                var bitmap = BitmapFactory.DecodeStream(ContentResolver.OpenInputStream(data.Data));
                if (bitmap != null)
                {
                    var reduced = AndroidHelper.ReduceBitmap(bitmap, AndroidHelper.PictureMaximalSizeForUpload, AndroidHelper.PictureMaximalSizeForUpload);
                    using (var stream = new MemoryStream())
                    {
                        // Quality 100 keeps compression loss to a minimum; the size limit comes
                        // from ReduceBitmap, not from the JPEG setting.
                        reduced.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                        picture = stream.ToArray();
                    }
                }

                // The bytes go in a one-item list with rotation 0, and the gallery picture's EXIF
                // orientation is not read. If the stream could not be decoded, that one item is
                // null.
                DeviceMediaPickerHook.MediaReady(new List<byte[]> { picture }, 0);
            }
            else
            {
                DeviceMediaPickerHook.MediaCancel();
            }

            Finish();
        }
    }
}
