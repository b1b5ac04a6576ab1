/*
 * Lets the user pick an image from the device gallery and hands it to DeviceMediaPickerHook as
 * JPEG bytes. On a fresh start it launches a pick intent over external image content with request
 * code 1. The returned image is decoded to a bitmap and reduced to the upload size limit in both
 * dimensions. It is then compressed at quality 100 and reported with rotation 0. A result that is
 * not Ok, or one with another request code, no data or no content resolver, is reported as a
 * cancel.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using MobileApp.Logic.Helpers;
using MobileApp.Platforms.Android.Hooks;
using Microsoft.Maui;

namespace MobileApp.Platforms.Android.Activities;

/// <summary>
/// Picture picker activity.
/// </summary>
[Activity(Label = "", Exported = false)]
public class PicturePickerActivity : Activity
{
    /// <inheritdoc/>
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // On recreation the picker is already open, so it is not started a second time.
        if (savedInstanceState == null)
        {
            this.SetContentView(Resource.Layout.picturepicker);

            global::Android.Content.Intent intent = new(global::Android.Content.Intent.ActionPick, global::Android.Provider.MediaStore.Images.Media.ExternalContentUri);
            this.StartActivityForResult(intent, 1);
        }
    }

    /// <inheritdoc/>
    protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, global::Android.Content.Intent data)
    {
        if (resultCode == Result.Ok)
        {
            if (requestCode == 1 && data != null && this.ContentResolver != null)
            {
                // Decodes the full image from the URI returned by the picker.
                Bitmap imageBitmap = BitmapFactory.DecodeStream(this.ContentResolver.OpenInputStream(data.Data));

                Bitmap reducedImageBitmap = null;
                if (imageBitmap != null)
                {
                    // The same maximum is used for width and height.
                    reducedImageBitmap = AndroidHelper.ReduceBitmap(imageBitmap, Logic.LogicConstants.PictureMaximalSizeForUpload, Logic.LogicConstants.PictureMaximalSizeForUpload);
                }

                // prepare image for sending
                byte[] pictureBytes = null;
                // If decoding or compressing fails, pictureBytes stays null, and MediaReady still
                // receives a one-item list holding null.
                if (reducedImageBitmap != null)
                {
                    try
                    {
                        using (MemoryStream ms = new())
                        {
                            reducedImageBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                            pictureBytes = ms.ToArray();
                        }

                        // Frees the reduced bitmap's pixel memory once its bytes have been copied
                        // out.
                        reducedImageBitmap.Recycle();
                        reducedImageBitmap.Dispose();
                    }
                    catch
                    { // error occured (no reason to notify user)
                    }
                }

                // Rotation is always 0 here, because no EXIF data is read for picked images.
                DeviceMediaPickerHook.MediaReady(new List<byte[]> { pictureBytes }, 0);
            }
            else
            {
                DeviceMediaPickerHook.MediaCancel();
            }
        }
        else
        {
            DeviceMediaPickerHook.MediaCancel();
        }

        // Finishes after either report, returning to the calling screen.
        this.Finish();
    }
}
