/*
 * Shows a dialog to take, pick, show or delete a picture and turns each choice into a
 * PictureResult event. The constructor stores the hook in a static field, so the static entry
 * points (MediaReady, MediaCancel, InstanceShowWaiting, InstanceHideWaiting) report to the most
 * recently created hook. TakeOrSelectPicture builds a new dialog on every call and resets the
 * shared flags. The buttons set dismissed before closing the dialog, so OnDismiss raises its
 * cancel result only when the dialog is closed by back or an outside tap. Taking a picture starts
 * CameraPreviewActivity with a temp file name and folder. Single selection starts
 * PicturePickerActivity, while multiple selection decodes the chosen files here and reports them
 * as a list of JPEG byte arrays.
 */
using System.Collections;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Graphics;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Platforms.Android.Activities;
using MobileApp.PlatformsHooks;
using MobileApp.PlatformsHooks.Events;
using MobileApp.Translations;
using NativeMedia;
using Object = Java.Lang.Object;


namespace MobileApp.Platforms.Android.Hooks;

/// <summary>
/// Hook for take a picture or select a document
/// </summary>
public class DeviceMediaPickerHook : Object, IDeviceMediaPickerHook, View.IOnClickListener, IDialogInterfaceOnDismissListener
{
    /// <summary>
    /// Result taking a picture or selecting a document.
    /// </summary>
    public event EventHandler<MediaPickerEventArgs> PictureResult;

    /// <summary>
    /// Event for hiding the waiting animation
    /// </summary>
    public event EventHandler<EventArgs> HideWaiting;

    /// <summary>
    /// Event for showing the waiting animation
    /// </summary>
    public event EventHandler<EventArgs> ShowWaiting;

    /// <summary>
    /// Overwritten by every constructor call; all static methods read it, so only the latest hook
    /// receives results.
    /// </summary>
    private static DeviceMediaPickerHook instance;
    private Dialog pictureSelection;

    private Button buttonTakePicture;
    private Button buttonSelectPicture;
    private Button buttonShowPicture;
    private Button buttonDeletePicture;
    private Button buttonClosePicture;

    /// <summary>
    /// Stored from TakeOrSelectPicture; it controls which buttons are visible.
    /// </summary>
    private bool imageAlreadyTaken;

    /// <summary>
    /// Fixed once per hook, so every camera capture through the same hook uses the same file name.
    /// </summary>
    private readonly string tempFileName = $"picture_{Guid.NewGuid()}.jpg";
    /// <summary>
    /// Evaluated once, when the hook is constructed.
    /// </summary>
    private readonly string tempBaseDirName = global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryPictures).ToString();
    private readonly string tempFolderName = "CameraPicture";

    /// <summary>
    /// Reset to false by TakeOrSelectPicture; set to true by every button before Dismiss so
    /// OnDismiss does not send a second result.
    /// </summary>
    private bool dismissed;
    private bool multiplePickAllowed;
    /// <summary>
    /// Selection goes through MediaGallery only when this is above 1.
    /// </summary>
    private int multiplePickMax = 1;
    /// <summary>
    /// A value of 0 or less falls back to LogicConstants.PictureMaximalSizeForUpload in the
    /// file-path MediaReady; multiple selection always uses that constant.
    /// </summary>
    public int MaximalWidth { get; set; }

    public int MaximalHeight { get; set; }

    /// <summary>
    /// Read once in the constructor from the current design style; later style changes do not reach
    /// an existing hook.
    /// </summary>
    private Color buttonBackgroundColor;
    private Color buttonTextColor;

    /// <summary>
    /// Init for selecting a picture or taking a picture
    /// </summary>
    public DeviceMediaPickerHook()
    {
        instance = this;

        buttonBackgroundColor = AndroidHelper.ConvertToAndroidColor(DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Button.BackgroundColor));
        buttonTextColor = AndroidHelper.ConvertToAndroidColor(DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Button.TextColor));
    }

    /// <summary>
    /// Ready to what to do with taken picture
    /// </summary>
    /// <param name="filePath">File path to taken picture file</param>
    /// <param name="rotation">Rotation of taken picture</param>
    public static void MediaReady(string? filePath, int rotation)
    {
        // The picture is sent only when there is a hook, a path and a subscriber; otherwise, or if
        // the file is missing, control falls through to the empty result below.
        if (instance != null && !string.IsNullOrEmpty(filePath) && instance.PictureResult != null)
        {
            using (var targetFile = new Java.IO.File(filePath))
            {
                if (targetFile.Exists())
                {
                    var maxWidth = instance.MaximalWidth;
                    var maxHeight = instance.MaximalHeight;
                    if (maxWidth <= 0)
                    {
                        // For example, MaximalWidth 0 becomes the upload constant, while a
                        // MaximalWidth of 800 is kept.
                        maxWidth = LogicConstants.PictureMaximalSizeForUpload;
                    }

                    if (maxHeight <= 0)
                    {
                        maxHeight = LogicConstants.PictureMaximalSizeForUpload;
                    }

                    // Only the path is passed and no result is used; the bytes are then read from
                    // that same path.
                    AndroidHelper.ReducePictureFile(targetFile.ToString(), maxWidth, maxHeight);

                    var fileBytes = AndroidHelper.FileBytes(targetFile);
                    instance.PictureResult(instance, new MediaPickerEventArgs(fileBytes) { Rotation = rotation });
                    // Returning here skips the empty result, so exactly one event is raised.
                    return;
                }
            }
        }

        // An empty result without Cancel; the delete button reaches this by passing a null path.
        instance?.PictureResult?.Invoke(instance, new MediaPickerEventArgs((byte[])null));
    }

    public static void MediaCancel()
    {
        if (instance != null)
        {
            // Cancel marks the result as an abort, which separates it from the empty result that
            // delete sends.
            instance.PictureResult(instance, new MediaPickerEventArgs((byte[])null) { Cancel = true });
        }
    }

    public static void InstanceShowWaiting()
    {
        if (instance != null)
        {
            instance.ShowWaiting?.Invoke(instance, new EventArgs());
        }
    }

    public static void InstanceHideWaiting()
    {
        if (instance != null)
        {
            instance.HideWaiting?.Invoke(instance, new EventArgs());
        }
    }

    /// <summary>
    /// One item goes to the single-array constructor; any other count, including zero, goes to the
    /// list constructor. An entry may be null where that picture could not be decoded.
    /// </summary>
    public static void MediaReady(IList<byte[]> content, int rotation)
    {
        if (content != null && content.Count == 1)
        {
            instance.PictureResult(instance, new MediaPickerEventArgs(content[0]) { Rotation = rotation });
        }
        else
        {
            instance.PictureResult(instance, new MediaPickerEventArgs(content) { Rotation = rotation });
        }
    }

    /// <summary>
    /// Opening the camera for taking pictures.
    /// </summary>
    /// <param name="imageAlreadyTaken">If true, only show buttons for deleting and selecting pictures.</param>
    /// <param name="isReadOnly">If true, only show button for showing pictures.</param>
    public void TakeOrSelectPicture(bool imageAlreadyTaken = false, bool isReadOnly = false, bool multiplePickAllowed = false, int multiplePickMax = 1)
    {
        dismissed = false;
        this.imageAlreadyTaken = imageAlreadyTaken;
        this.multiplePickAllowed = multiplePickAllowed;
        this.multiplePickMax = multiplePickMax;
        // Each call builds and wires a new Dialog; the button fields are re-pointed to its views.
        pictureSelection = new Dialog(MainActivity.Instance);
        pictureSelection.SetContentView(Resource.Layout.pictureselection);
        pictureSelection.SetTitle(string.Empty);
        pictureSelection.SetCancelable(true);
        pictureSelection.SetOnDismissListener(this);

        ((TextView)pictureSelection.FindViewById(Resource.Id.DeletePicture)).SetText(GlobalResources.PictureClear, TextView.BufferType.Normal);
        ((TextView)pictureSelection.FindViewById(Resource.Id.ClosePicture)).SetText(GlobalResources.Cancel, TextView.BufferType.Normal);
        ((TextView)pictureSelection.FindViewById(Resource.Id.TakePicture)).SetText(GlobalResources.PictureTake, TextView.BufferType.Normal);
        ((TextView)pictureSelection.FindViewById(Resource.Id.SelectPicture)).SetText(GlobalResources.PictureSelect, TextView.BufferType.Normal);
        ((TextView)pictureSelection.FindViewById(Resource.Id.ShowPicture)).SetText(GlobalResources.PictureShow, TextView.BufferType.Normal);

        buttonDeletePicture = (Button)pictureSelection.FindViewById(Resource.Id.DeletePicture);
        DesignButton(buttonDeletePicture);
        buttonDeletePicture.SetOnClickListener(this);
        buttonClosePicture = (Button)pictureSelection.FindViewById(Resource.Id.ClosePicture);
        DesignButton(buttonClosePicture);
        buttonClosePicture.SetOnClickListener(this);
        buttonTakePicture = (Button)pictureSelection.FindViewById(Resource.Id.TakePicture);
        DesignButton(buttonTakePicture);
        buttonTakePicture.SetOnClickListener(this);
        buttonSelectPicture = (Button)pictureSelection.FindViewById(Resource.Id.SelectPicture);
        DesignButton(buttonSelectPicture);
        buttonSelectPicture.SetOnClickListener(this);
        buttonShowPicture = (Button)pictureSelection.FindViewById(Resource.Id.ShowPicture);
        DesignButton(buttonShowPicture);
        buttonShowPicture.SetOnClickListener(this);

        // Read-only keeps Cancel, plus Show only if a picture exists. Otherwise Take, Select and
        // Cancel stay, and Show and Delete appear only when a picture exists. For example,
        // editable with no picture shows Take, Select and Cancel.
        if (isReadOnly)
        {
            buttonDeletePicture.Visibility = ViewStates.Gone;
            buttonTakePicture.Visibility = ViewStates.Gone;
            buttonSelectPicture.Visibility = ViewStates.Gone;
            if (!this.imageAlreadyTaken)
            {
                buttonShowPicture.Visibility = ViewStates.Gone;
            }
        }
        else
        {
            if (!this.imageAlreadyTaken)
            {
                buttonShowPicture.Visibility = ViewStates.Gone;
                buttonDeletePicture.Visibility = ViewStates.Gone;
            }
        }

        pictureSelection.Show();
    }

    private void DesignButton(Button button)
    {
        // Every button gets the same opaque light grey background, whatever the design style says.
        button.SetBackgroundColor(Color.Argb(255, 230, 230, 230));
      // A dark style background (luminance under 0.5) becomes the text color on the grey; a light
      // one would be hard to read there, so the style's text color is used instead.
      if (ColorUtils.CalculateLuminance(buttonBackgroundColor.ToArgb()) < 0.5)
        {
            button.SetTextColor(buttonBackgroundColor);
        }
      else
      {
            button.SetTextColor(buttonTextColor);
        }
        button.SetTextSize(ComplexUnitType.Sp, 15);
        button.SetPadding(20, 10, 20, 10);
    }

    public void OnDismiss(IDialogInterface dialog)
    {
        // Unhooked first, so this dialog cannot call back again.
        pictureSelection?.SetOnDismissListener(null);
        if (dismissed)
        {
            return;
        }

        dismissed = true;
        // Reached when the dialog is closed without a button, and reported as a cancel.
        instance?.PictureResult(instance, new MediaPickerEventArgs((byte[])null) { Cancel = true });
    }

    /// <summary>
    /// Open the camera for taking a picture.
    /// </summary>
    /// <param name="overlayPicture">File path to image for overlaing the camera preview.</param>
    public void TakePicture(string overlayPicture)
    {
        // Builds the same extras as the take branch of OnClick, but no dialog is involved.
        var intent = new Intent(MainActivity.Instance, typeof(CameraPreviewActivity));
        using (var documentsDirectory = new Java.IO.File(tempBaseDirName, tempFolderName))
        {
            if (!documentsDirectory.Exists())
            {
                documentsDirectory.Mkdirs();
            }

            var bundle = new Bundle();
            // The camera activity gets the file name and target folder through these two keys.
            bundle.PutString("tempFileNameText", tempFileName);
            bundle.PutString("tempDirText", documentsDirectory.ToString());
            intent.PutExtras(bundle);
        }

        MainActivity.Instance.StartActivity(intent);
    }

    /// <summary>
    /// Open the gallery for selecting a picture.
    /// </summary>
    public void SelectPicture()
    {
        var intent = new Intent(MainActivity.Instance, typeof(PicturePickerActivity));
        MainActivity.Instance.StartActivity(intent);
    }

    /// <summary>
    /// Click events for onclick event on the actionsheet for picture.
    /// </summary>
    /// <param name="v">View control.</param>
    public async void OnClick(View v)
    {
        // Every branch sets dismissed before Dismiss so that OnDismiss returns early instead of
        // sending a cancel.
        if (v == buttonTakePicture)
        {
            dismissed = true;
            pictureSelection.Dismiss();
            var intent = new Intent(MainActivity.Instance, typeof(CameraPreviewActivity));
            using (var documentsDirectory = new Java.IO.File(tempBaseDirName, tempFolderName))
            {
                if (!documentsDirectory.Exists())
                {
                    documentsDirectory.Mkdirs();
                }

                var bundle = new Bundle();
                bundle.PutString("tempFileNameText", tempFileName);
                bundle.PutString("tempDirText", documentsDirectory.ToString());
                intent.PutExtras(bundle);
            }

            MainActivity.Instance.StartActivity(intent);
        }
        else if (v == buttonSelectPicture)
        {
            dismissed = true;
            pictureSelection.Dismiss();
            // With a maximum of 1 or with multiple selection off, the single-pick activity is used
            // instead.
            if (multiplePickAllowed && multiplePickMax > 1)
            {

                var mediaResults = await MediaGallery.PickAsync(multiplePickMax, MediaFileType.Image);
                // A null result or a null file list counts as a cancel.
                if (mediaResults?.Files == null)
                {
                    MediaCancel();
                    return;
                }
                // The waiting animation is shown only after the picker returns, and the finally
                // block hides it even if decoding throws.
                InstanceShowWaiting();

                // Decoding runs in a continuation off the click path while the waiting animation
                // shows; the results are reported back on the click path.
                IList<byte[]> pickedBytes;
                try
                {
                // Because the lambda is async, ContinueWith yields a task of a task; Unwrap lets
                // the await wait for the whole decoding loop.
                pickedBytes = await Task.Delay(1).ContinueWith(async t =>
                {
                    var picturesByte = new List<byte[]>();
                    var fileCount = 0;

                    foreach (var file in mediaResults.Files)
                    {
                        // Files beyond multiplePickMax are skipped but still disposed.
                        if (fileCount < multiplePickMax)
                        {
                            var bitmap = BitmapFactory.DecodeStream(await file.OpenReadAsync());
                            Bitmap resized = null;
                            if (bitmap != null)
                            {
                                // Each picture is scaled against the fixed upload limit, not
                                // against MaximalWidth or MaximalHeight.
                                resized = AndroidHelper.ReduceBitmap(bitmap, LogicConstants.PictureMaximalSizeForUpload, LogicConstants.PictureMaximalSizeForUpload);
                            }

                            // Remains null when decoding or scaling gives no bitmap or when
                            // compressing throws; null is still added, so list positions match the
                            // picked files.
                            byte[] fileBytes = null;
                            if (resized != null)
                            {
                                try
                                {
                                    using (var stream = new MemoryStream())
                                    {
                                        resized.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                                        fileBytes = stream.ToArray();
                                    }
                                    resized.Recycle();
                                    resized.Dispose();
                                }
                                catch (Exception)
                                { }
                            }
                            picturesByte.Add(fileBytes);
                        }
                        file.Dispose();
                        fileCount++;
                    }
                    return picturesByte;
                }).Unwrap();
                }
                finally
                {
                    InstanceHideWaiting();
                }
                // Multiple selection always reports rotation 0.
                MediaReady(pickedBytes, 0);
            }
            else
            {
                var intent = new Intent(MainActivity.Instance, typeof(PicturePickerActivity));
                MainActivity.Instance.StartActivity(intent);
            }
        }
        else if (v == buttonShowPicture)
        {
            dismissed = true;
            pictureSelection.Dismiss();
            // Carries no bytes; ShowPicture asks the subscriber to display the existing picture.
            instance.PictureResult(instance, new MediaPickerEventArgs((byte[])null) { ShowPicture = true });
        }
        else if (v == buttonDeletePicture)
        {
            dismissed = true;
            pictureSelection.Dismiss();
            // Deleting goes through MediaReady's fallthrough, which raises a result with null
            // bytes and no Cancel flag.
            MediaReady((string?)null, 0);
        }
        else if (v == buttonClosePicture)
        {
            dismissed = true;
            pictureSelection.Dismiss();
            // The same cancel result that OnDismiss would send, raised here directly because
            // dismissed is already true.
            instance.PictureResult(instance, new MediaPickerEventArgs((byte[])null) { Cancel = true });
        }
    }
}
