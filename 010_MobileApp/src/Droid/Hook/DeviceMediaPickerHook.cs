/*
 * Lets the user take, pick, view or clear a picture through a dialog of buttons and reports each
 * outcome through PictureResult. The camera and single-picture picking run in separate activities.
 * The static MediaReady and MediaCancel methods are the entry points for delivering results and
 * reach the most recently constructed hook through a static field. Multiple picking runs
 * in-process through MediaGallery, which decodes and shrinks each image to JPEG bytes while
 * ShowWaiting and HideWaiting frame the work. A dismissed flag makes sure a dialog closed by one
 * of its buttons is not also reported as a cancel by OnDismiss.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Net;
using MobileApp.Droid.ActivitySpecial;
using MobileApp.Droid.Helpers;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using NativeMedia;
using Xamarin.Essentials;

namespace MobileApp.Droid.Hook
{
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "No better way.")]
    public class DeviceMediaPickerHook : Java.Lang.Object, IDeviceMediaPickerHook, View.IOnClickListener, IDialogInterfaceOnDismissListener
    {
        /// <summary>
        /// Overwritten by every constructor, so the most recently built hook receives all static
        /// callbacks.
        /// </summary>
        private static DeviceMediaPickerHook instance;

        private Android.App.Dialog pictureSelection;
        private Button buttonTakePicture;
        private Button buttonSelectPicture;
        private Button buttonShowPicture;
        private Button buttonDeletePicture;
        private Button buttonClosePicture;

        /// <summary>
        /// Generated once per hook, so every capture started from the same hook gets the same file
        /// name.
        /// </summary>
        private string tempFileName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "picture_{0}.jpg", Guid.NewGuid());
        /// <summary>
        /// Public Pictures directory, resolved once at construction.
        /// </summary>
        private string tempBaseDirName = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).ToString();
        private string tempFolderName = "CameraPicture";

        private bool imageAlreadyTaken;
        /// <summary>
        /// Set before each button-driven Dismiss so that OnDismiss does not report a second, cancel
        /// result.
        /// </summary>
        private bool dismissed;
        private bool multiplePickAllowed;
        /// <summary>
        /// Upper bound on how many picked files are decoded; multiple picking is used only when
        /// this exceeds 1.
        /// </summary>
        int multiplePickMax = 1;

        public event EventHandler<MediaPickerEventArgs> PictureResult;
        public event EventHandler<EventArgs> HideWaiting;
        public event EventHandler<EventArgs> ShowWaiting;

        /// <summary>
        /// A value of zero or less falls back to AndroidHelper.PictureMaximalSizeForUpload in
        /// MediaReady(string, int).
        /// </summary>
        public int MaximalWidth { get; set; }
        public int MaximalHeight { get; set; }

        public DeviceMediaPickerHook()
        {
            instance = this;
        }

        /// <summary>
        /// Needs a non-empty path, an existing file and a subscriber. The file is reduced through
        /// its path, and its bytes are then read back and raised with the rotation.
        /// </summary>
        public static void MediaReady(string filePath, int rotation)
        {
            if (instance != null && !String.IsNullOrEmpty(filePath) && instance.PictureResult != null)
            {
                using (var file = new File(filePath))
                {
                    if (file.Exists())
                    {
                        var maxWidth = instance.MaximalWidth;
                        var maxHeight = instance.MaximalHeight;

                        // Example: with MaximalWidth 0 and MaximalHeight 800, the picture is
                        // reduced within PictureMaximalSizeForUpload by 800.
                        if (maxWidth <= 0)
                            maxWidth = AndroidHelper.PictureMaximalSizeForUpload;
                        if (maxHeight <= 0)
                            maxHeight = AndroidHelper.PictureMaximalSizeForUpload;

                        AndroidHelper.ReducePictureFile(file.ToString(), maxWidth, maxHeight);

                        var content = AndroidHelper.FileBytes(file); // jpg

                        instance.PictureResult(instance, new MediaPickerEventArgs(content) { Rotation = rotation });
                        return;
                    }
                }
            }

            // This is reached for a missing or empty path, a missing file or no subscriber. The
            // Delete button relies on it to report a null picture.
            instance?.PictureResult?.Invoke(instance, new MediaPickerEventArgs((byte[])null));
        }

        /// <summary>
        /// Reports a cancel with no picture data.
        /// </summary>
        public static void MediaCancel()
        {
            if (instance != null)
                instance.PictureResult(instance, new MediaPickerEventArgs((byte[])null) { Cancel = true });
        }

        public static void InstanceShowWaiting()
        {
            if (instance != null)
                instance.ShowWaiting(instance, new EventArgs());
        }

        public static void InstanceHideWaiting()
        {
            if (instance != null)
                instance.HideWaiting(instance, new EventArgs());
        }

        /// <summary>
        /// One element is sent as a single picture. Any other list, including empty or null, goes
        /// to the list constructor; for example, three picks arrive as a list of three.
        /// </summary>
        public static void MediaReady(IList<byte[]> content, int rotation)
        {
            if (content != null && content.Count == 1)
                instance.PictureResult(instance, new MediaPickerEventArgs(content[0]) { Rotation = rotation });
            else
                instance.PictureResult(instance, new MediaPickerEventArgs(content) { Rotation = rotation });
        }

        /// <summary>
        /// Builds a new dialog on every call and resets dismissed so that OnDismiss can report a
        /// cancel again. The options are stored for OnClick to read.
        /// </summary>
        public void TakeOrSelectPicture(bool imageAlreadyTaken = false, bool isReadOnly = false, bool multiplePickAllowed = false, int multiplePickMax = 1)
        {
            dismissed = false;
            this.imageAlreadyTaken = imageAlreadyTaken;
            this.multiplePickAllowed = multiplePickAllowed;
            this.multiplePickMax = multiplePickMax;

            pictureSelection = new Android.App.Dialog(MainActivity.Instance);
            pictureSelection.SetContentView(Resource.Layout.layout_picture_selection);
            pictureSelection.SetTitle("");
            pictureSelection.SetCancelable(true);
            pictureSelection.SetOnDismissListener(this);

            // Labels are set through TextView lookups on the same ids that are fetched as Buttons
            // below.
            pictureSelection.FindViewById<TextView>(Resource.Id.LayoutPictureSelectionButtonDelete).SetText(GlobalResources.PictureClear, TextView.BufferType.Normal);
            pictureSelection.FindViewById<TextView>(Resource.Id.LayoutPictureSelectionButtonClose).SetText(GlobalResources.Cancel, TextView.BufferType.Normal);
            pictureSelection.FindViewById<TextView>(Resource.Id.LayoutPictureSelectionButtonTakePicture).SetText(GlobalResources.PictureTake, TextView.BufferType.Normal);
            pictureSelection.FindViewById<TextView>(Resource.Id.LayoutPictureSelectionButtonSelectPicture).SetText(GlobalResources.PictureSelect, TextView.BufferType.Normal);
            pictureSelection.FindViewById<TextView>(Resource.Id.LayoutPictureSelectionButtonShowPicture).SetText(GlobalResources.PictureShow, TextView.BufferType.Normal);

            this.buttonDeletePicture = pictureSelection.FindViewById<Button>(Resource.Id.LayoutPictureSelectionButtonDelete);
            this.buttonDeletePicture.SetOnClickListener(this);
            this.buttonClosePicture = pictureSelection.FindViewById<Button>(Resource.Id.LayoutPictureSelectionButtonClose);
            this.buttonClosePicture.SetOnClickListener(this);
            this.buttonTakePicture = pictureSelection.FindViewById<Button>(Resource.Id.LayoutPictureSelectionButtonTakePicture);
            this.buttonTakePicture.SetOnClickListener(this);
            this.buttonSelectPicture = pictureSelection.FindViewById<Button>(Resource.Id.LayoutPictureSelectionButtonSelectPicture);
            this.buttonSelectPicture.SetOnClickListener(this);
            this.buttonShowPicture = pictureSelection.FindViewById<Button>(Resource.Id.LayoutPictureSelectionButtonShowPicture);
            this.buttonShowPicture.SetOnClickListener(this);

            // Read-only hides every editing button and keeps Show only when an image exists.
            // Editable with no image hides Show and Delete.
            if (isReadOnly)
            {
                this.buttonDeletePicture.Visibility = ViewStates.Gone;
                this.buttonTakePicture.Visibility = ViewStates.Gone;
                this.buttonSelectPicture.Visibility = ViewStates.Gone;
                if (!this.imageAlreadyTaken)
                {
                    this.buttonShowPicture.Visibility = ViewStates.Gone;
                }
            }
            else if (!this.imageAlreadyTaken)
            {
                this.buttonShowPicture.Visibility = ViewStates.Gone;
                this.buttonDeletePicture.Visibility = ViewStates.Gone;
            }

            pictureSelection.Show();
        }

        /// <summary>
        /// The listener is detached first so no further dismiss notification reaches this hook. A
        /// back press or outside touch, allowed by SetCancelable, arrives here with dismissed false
        /// and is reported as a cancel.
        /// </summary>
        public void OnDismiss(IDialogInterface dialog)
        {
            if (pictureSelection != null)
                pictureSelection.SetOnDismissListener(null);
            if (dismissed)
                return;

            dismissed = true;

            if (instance != null)
                instance.PictureResult(instance, new MediaPickerEventArgs((byte[])null) { Cancel = true });
        }

        /// <summary>
        /// Same camera launch as the Take button, without the dialog. It creates the folder if
        /// absent and passes the file name and folder as intent extras.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Managed by OS.")]
        public void TakePicture(string overlayPicture)
        {
            var _intent = new Intent(MainActivity.Instance, typeof(CameraPreviewActivity));
            using (var _dir = new File(tempBaseDirName, tempFolderName))
            {
                if (!_dir.Exists())
                    _dir.Mkdirs();

                Bundle _extras = new Bundle();
                _extras.PutString("tempFileNameText", tempFileName);
                _extras.PutString("tempDirText", _dir.ToString());
                _intent.PutExtras(_extras);
            }
            MainActivity.Instance.StartActivity(_intent);
        }

        /// <summary>
        /// Opens the single-picture picker activity directly.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Managed by OS.")]
        public void SelectPicture()
        {
            var _intent = new Intent(MainActivity.Instance, typeof(PicturePickerActivity));
            MainActivity.Instance.StartActivity(_intent);
        }

        /// <summary>
        /// Every branch sets dismissed before Dismiss, so only the branch's own result is reported.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Managed by OS.")]
        public async void OnClick(View v)
        {
            if (v == buttonTakePicture)
            {
                dismissed = true;
                pictureSelection.Dismiss();
                Intent _intent = new Intent(MainActivity.Instance, typeof(CameraPreviewActivity));
                using (var _dir = new File(tempBaseDirName, tempFolderName))
                {
                    if (!_dir.Exists())
                        _dir.Mkdirs();

                    Bundle _extras = new Bundle();
                    _extras.PutString("tempFileNameText", tempFileName);
                    _extras.PutString("tempDirText", _dir.ToString());
                    _intent.PutExtras(_extras);
                }
                MainActivity.Instance.StartActivity(_intent);
            }
            else if (v == buttonSelectPicture)
            {
                dismissed = true;
                pictureSelection.Dismiss();

                // MediaGallery is used only when multiple picking is allowed and the maximum
                // exceeds 1; otherwise the picker activity handles a single picture.
                if (multiplePickAllowed && multiplePickMax > 1)
                {
                    // https://stackoverflow.com/questions/59854800/setting-custom-photo-gallery-to-open-multiple-photos
                    MediaPickResult results = await MediaGallery.PickAsync(multiplePickMax, MediaFileType.Image);

                    // A null result or file list is reported as a cancel.
                    if (results?.Files == null)
                        MediaCancel();
                    else
                    {
                        // The waiting indicator is shown before decoding. Processing then
                        // continues in a continuation; the results are reported back on the
                        // click path.
                        InstanceShowWaiting();
                        // ContinueWith starts the decoding off the UI thread, and Unwrap turns the
                        // nested task into one that yields the byte list.
                        List<byte[]> pickedBytes;
                        try
                        {
                        // IMPORTANT
                        pickedBytes = await Task.Delay(1)
                                    .ContinueWith(async t =>
                                    {
                                        var picturesByte = new List<byte[]>();

                                        int fileCount = 0;
                                        foreach (var file in results.Files)
                                        {
                                            // Files beyond the maximum are skipped but still
                                            // disposed. Example: with a maximum of 3 and 5 files,
                                            // 3 are decoded, all 5 are disposed, and the list
                                            // holds 3 entries.
                                            if (fileCount < multiplePickMax)
                                            {
                                                var bitmap = BitmapFactory.DecodeStream(await file.OpenReadAsync());
                                                Bitmap reducedBitmap = null;
                                                // Bounded on both sides by
                                                // PictureMaximalSizeForUpload, not by MaximalWidth
                                                // or MaximalHeight.
                                                if (bitmap != null)
                                                    reducedBitmap = AndroidHelper.ReduceBitmap(bitmap, maxWidth: AndroidHelper.PictureMaximalSizeForUpload, AndroidHelper.PictureMaximalSizeForUpload);
                                                // Stays null when decoding or compression fails, and
                                                // a null entry is still added so every decoded file
                                                // keeps its position.
                                                byte[] reducedBitmapBytes = null;
                                                if (reducedBitmap != null)
                                                {
                                                    try
                                                    {
                                                        using (var stream = new System.IO.MemoryStream())
                                                        {
                                                            // Encoded as JPEG at quality 100.
                                                            reducedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                                                            reducedBitmapBytes = stream.ToArray();
                                                        }
                                                        reducedBitmap.Recycle();
                                                        reducedBitmap.Dispose();
                                                    }
                                                    catch { }
                                                }

                                                picturesByte.Add(reducedBitmapBytes);
                                            }
                                            file.Dispose();
                                            fileCount++;
                                        }
                                        return picturesByte;
                                    }).Unwrap();
                        }
                        finally
                        {
                            // Runs even if decoding throws, so the waiting indicator is always
                            // hidden.
                            InstanceHideWaiting();
                        }
                        // With a single decoded entry this reports one picture rather than a list.
                        MediaReady(pickedBytes, 0);
                    }
                }
                else
                {
                    var _intent = new Intent(MainActivity.Instance, typeof(PicturePickerActivity));
                    MainActivity.Instance.StartActivity(_intent);
                }
            }
            else if (v == buttonShowPicture)
            {
                dismissed = true;
                pictureSelection.Dismiss();

                // ShowPicture carries no bytes; the subscriber shows the picture it already has.
                if (instance != null)
                    instance.PictureResult(instance, new MediaPickerEventArgs((byte[])null) { ShowPicture = true });
            }
            else if (v == buttonDeletePicture)
            {
                dismissed = true;
                pictureSelection.Dismiss();

                // A null path falls through to the null-picture report in MediaReady(string, int),
                // which is distinct from a cancel.
                MediaReady((string)null, 0);
            }
            else if (v == buttonClosePicture)
            {
                dismissed = true;
                pictureSelection.Dismiss();

                // Close reports a cancel, the same as dismissing the dialog.
                if (instance != null)
                    instance.PictureResult(instance, new MediaPickerEventArgs((byte[])null) { Cancel = true });
            }
        }
    }
}
