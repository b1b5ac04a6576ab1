/*
 * Has the device camera app capture a photo into a file and reports the result to
 * DeviceMediaPickerHook. On a fresh start it reads the directory and file name from the intent
 * extras and checks that some app handles image capture. It then launches that app with an output
 * URI for the file. On Android 10 and later the file goes into the app's external Pictures
 * directory instead of the given directory. The directory and file name are saved across
 * recreation so the file path can be rebuilt before the result arrives. OnActivityResult reads the
 * EXIF rotation, reports success or cancel, and finishes.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using MobileApp.Logic.Helpers;
using MobileApp.Platforms.Android.Hooks;
using Microsoft.Maui;
using File = Java.IO.File;

namespace MobileApp.Platforms.Android.Activities;

/// <summary>
/// Camera preview activity.
/// </summary>
[Activity(Label = "", Exported = false)]
public class CameraPreviewActivity : Activity
{
    /// <summary>
    /// Bundle key for the directory in the saved instance state.
    /// </summary>
    private const string ExtraTempDirText = "ch.obvadex.EXTRA_TEMP_DIR_TEXT";

    private const string ExtraTempFileNameText = "ch.obvadex.EXTRA_TEMP_FILE_NAME_TEXT";

    /// <summary>
    /// Kept as plain strings so they can be written to and read back from the saved state bundle.
    /// </summary>
    private string tempFileNameText;

    private string tempDirText;

    /// <summary>
    /// Path the camera app writes to. It is set when the capture starts or rebuilt on recreation,
    /// and read in OnActivityResult.
    /// </summary>
    private File tempFileName;

    private File tempDir;

    /// <inheritdoc/>
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // A null bundle means a fresh start, so the capture is launched. A recreated activity only
        // restores its paths and waits for the pending result.
        if (savedInstanceState == null)
        {
            Bundle extras = Intent.Extras;
            if (extras != null)
            {
                this.tempFileNameText = extras.GetString("tempFileNameText");
                this.tempDirText = extras.GetString("tempDirText");
            }

            this.SetContentView(Resource.Layout.camerapreview);

            // If no app can take pictures, nothing is launched and no result is reported.
            if (this.IsThereAnAppToTakePictures())
            {
                tempDir = new File(this.tempDirText);

                this.TakeAPicture(this, null);
            }
        }
        else
        {
            this.tempFileNameText = savedInstanceState.GetString(ExtraTempFileNameText);
            this.tempDirText = savedInstanceState.GetString(ExtraTempDirText);

            this.tempDir = new File(this.tempDirText);
            this.tempFileName = new File(this.tempDir, this.tempFileNameText);

            // Repeats the path choice made in TakeAPicture, so the restored file is the one the
            // camera wrote to.
            if ((int)Build.VERSION.SdkInt >= 29)
            {
                this.tempFileName = new File(this.ApplicationContext.GetExternalFilesDir(global::Android.OS.Environment.DirectoryPictures), this.tempFileNameText);
            }
        }
    }

    /// <inheritdoc/>
    protected override void OnSaveInstanceState(Bundle outState)
    {
        base.OnSaveInstanceState(outState);

        // Save our own state
        outState.PutString(ExtraTempFileNameText, this.tempFileNameText.ToString());
        outState.PutString(ExtraTempDirText, this.tempDirText.ToString());
    }

    /// <inheritdoc/>
    protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, global::Android.Content.Intent data)
    {
        base.OnActivityResult(requestCode, resultCode, data);

        // Stays 0 when the file is missing or its EXIF tag is anything other than the three
        // rotations. For example, Rotate180 gives 180, and a flipped tag gives 0.
        int orientation = 0;

        // make it available in the gallery
        if (resultCode == Result.Ok)
        {
            // MediaReady is still called when the file does not exist. Only the orientation read
            // is skipped.
            if (System.IO.File.Exists(this.tempFileName.ToString()))
            {
                // Get Orientation
                global::Android.Media.ExifInterface exif = new(this.tempFileName.ToString());

                if (exif != null)
                {
                    // A photo without an orientation tag reads as Normal and so keeps 0 degrees.
                    int orientationEXIF = exif.GetAttributeInt(global::Android.Media.ExifInterface.TagOrientation, (int)global::Android.Media.Orientation.Normal);

                    switch (orientationEXIF)
                    {
                        case (int)global::Android.Media.Orientation.Rotate90:
                            orientation = 90;
                            break;
                        case (int)global::Android.Media.Orientation.Rotate180:
                            orientation = 180;
                            break;
                        case (int)global::Android.Media.Orientation.Rotate270:
                            orientation = 270;
                            break;
                    }
                }
            }

            DeviceMediaPickerHook.MediaReady(this.tempFileName.ToString(), orientation);
        }
        else if (resultCode == Result.Canceled)
        {
            // Result codes other than Ok and Canceled report nothing, but the activity still
            // finishes.
            DeviceMediaPickerHook.MediaCancel();
        }

        this.Finish();
    }

    private bool IsThereAnAppToTakePictures()
    {
        // MatchDefaultOnly limits the query to activities that accept implicit intents, which is
        // how this intent will be resolved.
        global::Android.Content.Intent intent = new(global::Android.Provider.MediaStore.ActionImageCapture);

        IList<global::Android.Content.PM.ResolveInfo> availableActivities =
            this.PackageManager.QueryIntentActivities(intent, global::Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);

        return availableActivities != null && availableActivities.Count > 0;
    }

    private void TakeAPicture(object sender, EventArgs eventArgs)
    {
        global::Android.Content.Intent intent = new(global::Android.Provider.MediaStore.ActionImageCapture);

        // Default target: the file name inside the directory that was passed in.
        this.tempFileName = new File(this.tempDir, this.tempFileNameText);

        // Android 10
        if ((int)Build.VERSION.SdkInt >= 29)
        {
            // From API 29 the file goes into the app-specific external Pictures directory. It is
            // shared through the app's FileProvider, whose authority is the package name followed
            // by ".provider".
            this.tempFileName = new File(this.ApplicationContext.GetExternalFilesDir(global::Android.OS.Environment.DirectoryPictures), this.tempFileNameText);

            intent.PutExtra(global::Android.Provider.MediaStore.ExtraOutput,
                AndroidX.Core.Content.FileProvider.GetUriForFile(this.ApplicationContext,
                    $"{this.ApplicationContext.PackageName}.provider", this.tempFileName));

            intent.PutExtra("return-data", true);
            intent.AddFlags(global::Android.Content.ActivityFlags.GrantReadUriPermission); // Read && Write not possible, but not required as external storage is private
        }
        else if ((int)Build.VERSION.SdkInt >= 24)
        {
            // API 24 to 28 keep the given directory but still need a content URI, because file
            // URIs cannot be handed to other apps there.
            intent.PutExtra(global::Android.Provider.MediaStore.ExtraOutput,
                AndroidX.Core.Content.FileProvider.GetUriForFile(this.ApplicationContext,
                    $"{this.ApplicationContext.PackageName}.provider", this.tempFileName));
        }
        else
        {
            // Below API 24 a plain file URI is passed to the camera app.
            intent.PutExtra(global::Android.Provider.MediaStore.ExtraOutput, global::Android.Net.Uri.FromFile(this.tempFileName));
        }

        // OnActivityResult does not check the request code.
        this.StartActivityForResult(intent, 0);
    }
}
