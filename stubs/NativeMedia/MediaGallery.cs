// Stand-in for Xamarin.MediaGallery (namespace NativeMedia): PickAsync asks the gallery (an ACTION_PICK intent
// started for a result by the activity given to Platform.Init) and completes when that activity hands the
// result to Platform.OnActivityResult; a cancelled pick has no files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace NativeMedia
{
    public enum MediaFileType { Image = 1, Video = 2 }

    public interface IMediaFile : IDisposable
    {
        string NameWithoutExtension { get; }
        string Extension { get; }
        string ContentType { get; }
        MediaFileType? Type { get; }
        Task<Stream> OpenReadAsync();
    }

    public class MediaPickResult
    {
        public MediaPickResult(IEnumerable<IMediaFile> files) { Files = files; }
        public IEnumerable<IMediaFile> Files { get; }
    }

    public static class Platform
    {
        internal const int PickRequestCode = 0x4E4D;
        static Activity activity;
        static TaskCompletionSource<MediaPickResult> pending;

        public static void Init(Activity activity, Bundle bundle) => Platform.activity = activity;

        public static bool CheckCanProcessResult(int requestCode, Result resultCode, Intent data) => requestCode == PickRequestCode && pending != null;

        public static void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            var request = pending;
            pending = null;
            if (request == null) return;
            var files = new List<IMediaFile>();
            if (resultCode == Result.Ok && data != null)
            {
                if (data.ClipData != null)
                    for (var i = 0; i < data.ClipData.ItemCount; i++) files.Add(new MediaFile(data.ClipData.GetItemAt(i).Uri));
                else if (data.Data != null)
                    files.Add(new MediaFile(data.Data));
            }
            request.TrySetResult(new MediaPickResult(files.Count == 0 ? null : files));
        }

        internal static Task<MediaPickResult> Pick(int selectionLimit, MediaFileType[] types)
        {
            if (activity == null) throw new InvalidOperationException("NativeMedia.Platform.Init was not called.");
            pending?.TrySetCanceled();
            pending = new TaskCompletionSource<MediaPickResult>();
            var intent = new Intent(Intent.ActionPick);
            intent.SetType(types.Length == 1 && types[0] == MediaFileType.Video ? "video/*" : types.Length == 1 ? "image/*" : "*/*");
            intent.PutExtra(Intent.ExtraAllowMultiple, selectionLimit > 1);
            activity.StartActivityForResult(intent, PickRequestCode);
            return pending.Task;
        }
    }

    public static class MediaGallery
    {
        public static Task<MediaPickResult> PickAsync(int selectionLimit = 1, params MediaFileType[] types) => Platform.Pick(selectionLimit, types);
    }

    sealed class MediaFile : IMediaFile
    {
        readonly Android.Net.Uri uri;
        public MediaFile(Android.Net.Uri uri) { this.uri = uri; }
        public string NameWithoutExtension => Path.GetFileNameWithoutExtension(uri.Path);
        public string Extension => Path.GetExtension(uri.Path);
        /// <summary>
        /// The type is guessed here from the URI path's extension alone, with any extension other
        /// than .png or .mp4 counting as image/jpeg, so a picked video whose content URI has no
        /// extension reads as an image, unlike in the library.
        /// </summary>
        public string ContentType => Extension.ToLowerInvariant() switch { ".png" => "image/png", ".mp4" => "video/mp4", _ => "image/jpeg" };
        public MediaFileType? Type => ContentType.StartsWith("video") ? MediaFileType.Video : MediaFileType.Image;
        public Task<Stream> OpenReadAsync() => Task.FromResult(Application.Context.ContentResolver.OpenInputStream(uri));
        public void Dispose() { }
    }
}
