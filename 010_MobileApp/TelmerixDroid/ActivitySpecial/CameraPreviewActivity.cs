/*
 * Runs one round trip to the system camera for the shared media picker. OnCreate builds the target
 * File from the extras and starts the capture intent. OnSaveInstanceState keeps that file's path
 * across recreation. OnActivityResult reads the EXIF orientation and reports either the path with
 * its rotation or a cancel to DeviceMediaPickerHook. Every path through the activity ends in
 * exactly one MediaReady or MediaCancel call followed by Finish.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MobileApp.Droid.Hook;
using File = Java.IO.File;

namespace MobileApp.Droid.ActivitySpecial
{
    /// <summary>
    /// Takes a photo with the device's camera app into the file the extras "tempDirText" and
    /// "tempFileNameText" name, and hands it to DeviceMediaPickerHook with its EXIF rotation.
    /// </summary>
    [Activity(Label = "", Exported = false)]
    public class CameraPreviewActivity : Activity
    {
        /// <summary>
        /// The only request this activity starts, so OnActivityResult does not test the code.
        /// </summary>
        private const int TakePictureRequestCode = 0;
        private const string ExtraPictureFile = "tempPictureFile";

        private File pictureFile;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Recreated while the camera app was open: only the file is restored.
            if (savedInstanceState != null)
            {
                // Returning here also keeps a second capture from starting when the activity is
                // rebuilt mid-capture.
                pictureFile = new File(savedInstanceState.GetString(ExtraPictureFile));
                return;
            }

            pictureFile = new File(Intent.Extras?.GetString("tempDirText"), Intent.Extras?.GetString("tempFileNameText"));
            var intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
            // The camera writes the full picture into this file, so the result is read from the
            // file and not from the returned Intent.
            intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, Android.Net.Uri.FromFile(pictureFile));

            // ResolveActivity gives null when no installed activity handles the capture action.
            if (intent.ResolveActivity(PackageManager) == null)
            {
                // No camera app: nothing can be taken.
                DeviceMediaPickerHook.MediaCancel();
                Finish();
                return;
            }

            StartActivityForResult(intent, TakePictureRequestCode);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Every path through OnCreate sets pictureFile before Android can save the state.
            outState.PutString(ExtraPictureFile, pictureFile.Path);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                // Stays 0 for Normal, for any orientation not listed below, and when the file is
                // missing; for example, Rotate270 gives 270.
                int rotation = 0;
                // Without the file, MediaReady is still called with the path and rotation 0.
                if (pictureFile.Exists())
                {
                    var exif = new Android.Media.ExifInterface(pictureFile.Path);
                    switch (exif.GetAttributeInt(Android.Media.ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal))
                    {
                        case (int)Android.Media.Orientation.Rotate90:
                            rotation = 90;
                            break;
                        case (int)Android.Media.Orientation.Rotate180:
                            rotation = 180;
                            break;
                        case (int)Android.Media.Orientation.Rotate270:
                            rotation = 270;
                            break;
                    }
                }

                DeviceMediaPickerHook.MediaReady(pictureFile.Path, rotation);
            }
            else
            {
                DeviceMediaPickerHook.MediaCancel();
            }

            // Finishing after either report returns control to the screen that opened the camera.
            Finish();
        }
    }
}
