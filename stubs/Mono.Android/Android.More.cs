// Stand-in for more of Mono.Android: downloads, the media store, cursors, the process, storage folders,
// assets, audio attributes, spinners and the framework's own resource ids.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// Imitates more Mono.Android types with small in-process bodies: DownloadManager fetches each
    /// enqueued request with one shared HttpClient and reports it through an in-memory cursor and a
    /// broadcast, storage folders come from Java.IO.File.InAppData, and several setters keep or
    /// drop their values as noted below.
    /// </summary>
    public enum DownloadVisibility { Visible = 0, VisibleNotifyCompleted = 1, Hidden = 2, VisibleNotifyOnlyCompletion = 3 }
    public enum NotificationPriority { Min = -2, Low = -1, Default = 0, High = 1, Max = 2 }
    [Flags] public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }
    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public bool DirectBootAware { get; set; }
        public string Name { get; set; }
        public string Permission { get; set; }
    }

    /// <summary>Keeps each enqueued download as a row and fetches it in the background into its destination (the
    /// request's headers sent); when done, its status is set and the download-complete broadcast is sent.</summary>
    public class DownloadManager : Java.Lang.Object
    {
        public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
        public const string ExtraDownloadId = "extra_download_id";
        public const string ColumnStatus = "status";
        public const string ColumnTitle = "title";
        public const string ColumnLocalUri = "local_uri";
        readonly List<Request> requests = new List<Request>();

        public enum DownloadStatus { Pending = 1, Running = 2, Paused = 4, Successful = 8, Failed = 16 }

        public long Enqueue(Request request)
        {
            long id;
            lock (requests) { requests.Add(request); id = requests.Count; }
            Fetch(id, request);
            return id;
        }
        /// <summary>
        /// A file URI comes back whenever a destination was set, whatever the status, and null
        /// without one; Android gives the URI only for a successful download.
        /// </summary>
        public Android.Net.Uri GetUriForDownloadedFile(long id) { lock (requests) return id >= 1 && id <= requests.Count && requests[(int)id - 1].Destination != null ? Android.Net.Uri.Parse("file://" + requests[(int)id - 1].Destination) : null; }

        public Android.Database.ICursor InvokeQuery(Query query)
        {
            var rows = new List<Dictionary<string, object>>();
            lock (requests)
            {
                for (var i = 0; i < requests.Count; i++)
                {
                    if (query.Ids != null && Array.IndexOf(query.Ids, i + 1) < 0) continue;
                    // The title column holds the URI's last path segment, as SetTitle's value is
                    // dropped, and local_uri is the bare destination path (null if none was set),
                    // whereas Android reports the set title and a file URI.
                    rows.Add(new Dictionary<string, object> { [ColumnStatus] = (int)Status(i + 1), [ColumnTitle] = requests[i].Uri.LastPathSegment, [ColumnLocalUri] = requests[i].Destination });
                }
            }
            return new Android.Database.ListCursor(rows);
        }

        public class Request : Java.Lang.Object
        {
            public Request(Android.Net.Uri uri) { Uri = uri; }
            public Android.Net.Uri Uri { get; }
            public string MimeType { get; private set; }
            public string Destination { get; private set; }
            /// <summary>
            /// AllowScanningByMediaScanner, SetAllowedOverRoaming, SetNotificationVisibility,
            /// SetTitle and SetVisibleInDownloadsUi keep nothing here, while Android applies each
            /// to the download.
            /// </summary>
            public void AllowScanningByMediaScanner() { }
            public Request SetAllowedOverRoaming(bool allowed) => this;
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;
            public Request SetMimeType(string mimeType) { MimeType = mimeType; return this; }
            public Request SetTitle(string title) => this;
            public Request SetVisibleInDownloadsUi(bool isVisible) => this;
            public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
            public Request AddRequestHeader(string header, string value) { Headers[header] = value; return this; }
            public Request SetDestinationInExternalPublicDir(string dirType, string subPath)
            {
                Destination = System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(dirType).AbsolutePath, subPath);
                return this;
            }
        }

        public class Query : Java.Lang.Object
        {
            internal long[] Ids;
            public Query SetFilterById(params long[] ids) { Ids = ids; return this; }
        }

        static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly Dictionary<long, DownloadStatus> statuses = new Dictionary<long, DownloadStatus>();

        DownloadStatus Status(long id) { lock (statuses) return statuses.TryGetValue(id, out var status) ? status : DownloadStatus.Pending; }

        /// <summary>
        /// The body is read whole into memory in this process, and any caught failure ends as
        /// Failed with no retry, whereas Android's download service runs the download itself and
        /// retries after network loss.
        /// </summary>
        async void Fetch(long id, Request request)
        {
            lock (statuses) statuses[id] = DownloadStatus.Running;
            var status = DownloadStatus.Failed;
            try
            {
                var message = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, request.Uri.ToString());
                foreach (var header in request.Headers) message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                using (var response = await client.SendAsync(message).ConfigureAwait(false))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        var path = request.Destination ?? System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath, request.Uri.LastPathSegment ?? id.ToString());
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                        System.IO.File.WriteAllBytes(path, bytes);
                        status = DownloadStatus.Successful;
                    }
                }
            }
            catch (Exception e) when (e is System.Net.Http.HttpRequestException || e is System.Threading.Tasks.TaskCanceledException || e is IOException || e is UriFormatException) { }
            lock (statuses) statuses[id] = status;
            var complete = new Android.Content.Intent(ActionDownloadComplete).PutExtra(ExtraDownloadId, id);
            Action send = () => Application.Context.SendBroadcast(complete);
            if (!Android.OS.Looper.MainLooper.Post(send)) send();
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IJavaObject
    {
        int Count { get; }
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        void Close();
        int GetColumnIndexOrThrow(string columnName);
    }

    /// <summary>A cursor over rows held in memory.</summary>
    sealed class ListCursor : Java.Lang.Object, ICursor
    {
        readonly List<Dictionary<string, object>> rows;
        readonly List<string> columns = new List<string>();
        int position = -1;
        public ListCursor(List<Dictionary<string, object>> rows)
        {
            this.rows = rows;
            foreach (var row in rows) foreach (var key in row.Keys) if (!columns.Contains(key)) columns.Add(key);
        }
        public int Count => rows.Count;
        public bool MoveToFirst() { position = 0; return rows.Count > 0; }
        public bool MoveToNext() => ++position < rows.Count;
        public int GetColumnIndex(string columnName) => columns.IndexOf(columnName);
        object Value(int columnIndex) => rows[position].TryGetValue(columns[columnIndex], out var v) ? v : null;
        public string GetString(int columnIndex) => Value(columnIndex)?.ToString();
        public int GetInt(int columnIndex) => Convert.ToInt32(Value(columnIndex) ?? 0);
        public long GetLong(int columnIndex) => Convert.ToInt64(Value(columnIndex) ?? 0L);
        public void Close() { }
        public int GetColumnIndexOrThrow(string columnName) { var index = columns.IndexOf(columnName); return index >= 0 ? index : throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist"); }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";

        public interface IMediaColumns
        {
            public const string Title = "title";
            public const string MimeType = "mime_type";
            public const string DisplayName = "_display_name";
            public const string Data = "_data";
        }

        public static class MediaColumns
        {
            public const string Size = "_size";
        }

        public static class Downloads
        {
            public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/downloads");
        }

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
                public static Android.Net.Uri InternalContentUri => Android.Net.Uri.Parse("content://media/internal/images/media");
            }
        }
    }
}

namespace Android.OS
{
    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;
        public static void KillProcess(int pid)
        {
            // Any other pid is ignored here, while Android kills that process when the caller is
            // allowed to.
            if (pid == System.Environment.ProcessId) System.Environment.Exit(0);
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDocuments = "Documents";
        public const string DirectoryDcim = "DCIM";
        public const string MediaMounted = "mounted";
        /// <summary>
        /// Always reports mounted, unlike a device whose storage can be absent or removed.
        /// </summary>
        public static string ExternalStorageState => MediaMounted;
        public static Java.IO.File ExternalStorageDirectory => Java.IO.File.InAppData("sdcard");
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Java.IO.File.InAppData("sdcard/" + type);
    }

    public static class FileUtils
    {
        public static long Copy(Stream input, Stream output)
        {
            var start = output.CanSeek ? output.Position : 0;
            input.CopyTo(output);
            // Gives 0 when the output cannot seek, while Android returns the number of bytes
            // copied.
            return output.CanSeek ? output.Position - start : 0;
        }
    }
}

namespace Android.Content.Res
{
    public class AssetFileDescriptor : Java.Lang.Object
    {
        readonly string path;
        internal AssetFileDescriptor(string path) { this.path = path; }
        public Stream CreateInputStream() => File.OpenRead(path);
        public long Length => new FileInfo(path).Length;
    }
}

namespace Android.Media
{
    public enum AudioContentType { Unknown = 0, Speech = 1, Music = 2, Movie = 3, Sonification = 4 }
    public enum AudioUsageKind { Unknown = 0, Media = 1, Alarm = 4, Notification = 5 }

    public partial class AudioAttributes
    {
        public AudioContentType ContentType { get; private set; }
        public AudioUsageKind Usage { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly AudioAttributes attributes = new AudioAttributes();
            public Builder SetContentType(AudioContentType type) { attributes.ContentType = type; return this; }
            public Builder SetUsage(AudioUsageKind usage) { attributes.Usage = usage; return this; }
            /// <summary>
            /// Hands back the same instance on every call, so later setters change attributes
            /// already built; Android builds a new object each time.
            /// </summary>
            public AudioAttributes Build() => attributes;
        }
    }
}

namespace Android.Icu.Util
{
    public class Calendar : Java.Lang.Object
    {
    }
}

namespace Android
{
    /// <summary>The Android framework's own resource ids.</summary>
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public static class Attribute
        {
            public const int StateChecked = 16842912;
            public const int StateEnabled = 16842910;
            public const int StatePressed = 16842919;
            public const int ActionBarSize = 16843499;
        }

        public static class String
        {
            public const int Cancel = 17039360;
            public const int Ok = 17039370;
        }

        public static class Id
        {
            public const int Home = 16908332;
            public const int Text1 = 16908308;
        }
    }

    /// <summary>The framework's permission names.</summary>
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string GetAccounts = "android.permission.GET_ACCOUNTS";
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadMediaImages = "android.permission.READ_MEDIA_IMAGES";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Android.Widget
{
    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public interface ISpinnerAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
    }

    /// <summary>An adapter over a list; each item shows as its text.</summary>
    public class ArrayAdapter : Java.Lang.Object, ISpinnerAdapter
    {
        readonly IList items;
        readonly Context context;
        /// <summary>
        /// The resource id is ignored and SetDropDownViewResource does nothing; each item shows as
        /// its ToString text.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList objects) { this.context = context; items = objects ?? new List<object>(); }
        public int Count => items.Count;
        public Java.Lang.Object GetItem(int position) => new Java.Lang.String(items[position]?.ToString());
        public void SetDropDownViewResource(int resource) { }
        internal View GetView(int position) => new TextView(context) { Text = items[position]?.ToString() };
    }

    /// <summary>A drop-down: shows its selected item as a text view and tells listeners of a new selection.</summary>
    public class Spinner : AdapterView
    {
        ISpinnerAdapter adapter;
        public Spinner(Context context) : base(context) { }
        public int SelectedItemPosition { get; private set; } = -1;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public ISpinnerAdapter Adapter
        {
            get => adapter;
            // The first selection fires ItemSelected at once inside this setter, whereas Android
            // delivers it later, during layout.
            set { adapter = value; SelectedItemPosition = -1; if (value != null && value.Count > 0) SetSelection(0); }
        }

        public void SetSelection(int position)
        {
            if (adapter == null || position < 0 || position >= adapter.Count) return;
            SelectedItemPosition = position;
            RemoveAllViews();
            var view = adapter is ArrayAdapter array ? array.GetView(position) : new TextView(Context) { Text = adapter.GetItem(position)?.ToString() };
            AddView(view);
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, position));
        }
    }
}

namespace Android.Telephony
{
    /// <summary>The stand-in device has no SIM card.</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        public string NetworkOperatorName => "";
        public string SimCountryIso => "";
    }
}
