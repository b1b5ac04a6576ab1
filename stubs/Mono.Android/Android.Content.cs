// Stand-in for Mono.Android's Android.Content namespace: contexts, intents, receivers and shared preferences
// as plain objects. Shared preferences are kept per name in the app's data folder, as the device keeps them
// (shared_prefs/<name>.xml under ANDROID_DATA).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768,
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 1073741824,
        SingleTop = 536870912,
        NewTask = 268435456,
        ClearTop = 67108864,
        ClearTask = 32768,
        ReorderToFront = 131072,
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        MultipleTask = 134217728,
        PreviousIsTop = 16777216,
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string AlarmService = "alarm";
        public const string AudioService = "audio";
        public const string ConnectivityService = "connectivity";
        public const string DownloadService = "download";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string PrintService = "print";
        public const string SensorService = "sensor";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";
        public const string WindowService = "window";
        public const string ClipboardService = "clipboard";
        public const string KeyguardService = "keyguard";
        public const string AccessibilityService = "accessibility";
        public const string ShortcutService = "shortcut";
        public const string BluetoothService = "bluetooth";

        static readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();

        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Context ApplicationContext => Application.Context;
        /// <summary>
        /// A new object on each call, labelled with the package name, where Android labels the app
        /// with its manifest label.
        /// </summary>
        public virtual ApplicationInfo ApplicationInfo => new ApplicationInfo { PackageName = PackageName, NonLocalizedLabel = new Java.Lang.String(PackageName) };
        public virtual string PackageName => Application.PackageNameSetting;
        public virtual PackageManager PackageManager { get; } = new PackageManager();
        public virtual Resources Resources { get; } = new Resources();
        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();
        public virtual Java.IO.File FilesDir => Java.IO.File.InAppData("files");
        public virtual Java.IO.File CacheDir => Java.IO.File.InAppData("cache");
        public virtual Resources.Theme Theme { get; } = new Resources.Theme();
        public virtual AssetManager Assets { get; } = new AssetManager();
        public int ThemeResId { get; private set; }
        /// <summary>
        /// Only the id is recorded; the Theme property stays the same default theme, unlike
        /// Android, which applies the style to the context's theme.
        /// </summary>
        public virtual void SetTheme(int resid) => ThemeResId = resid;

        public virtual Java.Lang.Object GetSystemService(string name) => (Java.Lang.Object)SystemServices.Get(name, this);
        public virtual Java.IO.File GetExternalFilesDir(string type) => Java.IO.File.InAppData(type == null ? "external" : "external/" + type);
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => Java.IO.File.InAppData("app_" + name);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            var path = System.IO.Path.Combine(Java.IO.File.InAppData("shared_prefs").Path, (name ?? "") + ".xml");
            lock (preferences)
            {
                if (!preferences.TryGetValue(path, out var store))
                {
                    preferences[path] = store = new SharedPreferences(path);
                }
                return store;
            }
        }

        public virtual string GetString(int resId) => Resources.GetString(resId);

        public virtual void StartActivity(Intent intent) => Application.Device.StartActivity(this, intent);
        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void SendBroadcast(Intent intent) => Application.Device.SendBroadcast(this, intent);
        public virtual ComponentName StartService(Intent intent) => Application.Device.StartService(this, intent);
        public virtual ComponentName StartForegroundService(Intent intent) => StartService(intent);
        public virtual bool StopService(Intent intent) => Application.Device.StopService(intent);

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            if (receiver != null) Application.Device.RegisterReceiver(receiver, filter);
            // Only a battery-changed filter returns a current sticky value here; Android returns
            // the last sticky intent for any sticky action the filter matches.
            return filter.HasAction(Intent.ActionBatteryChanged) ? Application.Device.BatteryStatus() : null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => Application.Device.UnregisterReceiver(receiver);

        public virtual Permission CheckSelfPermission(string permission) => Application.Device.CheckPermission(permission);
        public const string AccountService = "account";

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context BaseContext { get; protected set; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Java.Lang.Class cls) : this(context?.PackageName, cls.Name) { }
        public ComponentName(string package, string className) { PackageName = package; ClassName = className; }
        public string PackageName { get; }
        public string ClassName { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionAirplaneModeChanged = "android.intent.action.AIRPLANE_MODE";
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionCreateDocument = "android.intent.action.CREATE_DOCUMENT";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraBcc = "android.intent.extra.BCC";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The component's class name is the managed type's full name, where Mono.Android gives the
        /// type's Java class name.
        /// </summary>
        public Intent(Context context, Type type) { Component = new ComponentName(context?.PackageName, type.FullName); ComponentType = type; }
        public Intent(Context context, Java.Lang.Class cls) : this(context, cls.Type) { }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ComponentName Component { get; set; }
        /// <summary>The managed class an explicit intent names.</summary>
        public Type ComponentType { get; private set; }
        public Bundle Extras { get; private set; }
        public ClipData ClipData { get; set; }
        /// <summary>
        /// A list, so adding a category twice keeps both copies, unlike Android's intent, which
        /// keeps its categories as a set.
        /// </summary>
        public ICollection<string> Categories { get; } = new List<string>();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public string Package { get; private set; }
        public Intent SetClass(Context context, Type type) { Component = new ComponentName(context?.PackageName, type.FullName); ComponentType = type; return this; }

        Bundle Extra => Extras ??= new Bundle();
        public Intent PutExtra(string name, string value) { Extra.PutString(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { Extra.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { Extra.PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { Extra.PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Extra.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { Extra.PutDouble(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { Extra.Put(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { Extra.Put(name, value); return this; }
        public Intent PutExtra(string name, Java.IO.ISerializable value) { Extra.Put(name, value); return this; }
        public Intent PutExtras(Bundle extras) { Extra.PutAll(extras); return this; }
        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) { Extra.Put(name, value); return this; }

        public string GetStringExtra(string name) => Extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => Extras == null ? defaultValue : Extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => Extras == null ? defaultValue : Extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras == null ? defaultValue : Extras.GetBoolean(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => Extras == null ? defaultValue : Extras.GetDouble(name, defaultValue);
        public Java.Lang.Object GetParcelableExtra(string name) => Extras?.Get(name) as Java.Lang.Object;
        public bool HasExtra(string name) => Extras != null && Extras.ContainsKey(name);

        /// <summary>
        /// The title is dropped and the target is kept only in Chooser, whereas Android puts both
        /// into the chooser intent's extras.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => new Intent("android.intent.action.CHOOSER") { Chooser = target };
        public Intent Chooser { get; private set; }

        public Intent PutExtra(string name, Java.Lang.ICharSequence value) { Extra.PutString(name, value?.ToString()); return this; }
        public Intent PutExtras(Intent src) { if (src?.Extras != null) Extra.PutAll(src.Extras); return this; }

        /// <summary>The activity that would handle the intent: on the stand-in device only this app's own
        /// activities (an explicit component) are installed.</summary>
        public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm) => ComponentType != null ? Component : Android.App.ActivityStack.OtherAppTakes(this) ? new ComponentName("android", Action) : null;

        /// <summary>An intent from a URI: an "intent:" URI's action and data, else a view intent on the URI.</summary>
        public static Intent ParseUri(string uri, IntentUriType flags)
        {
            if (!uri.StartsWith("intent:")) return new Intent(ActionView, Android.Net.Uri.Parse(uri));
            var hash = uri.IndexOf("#Intent;", StringComparison.Ordinal);
            if (hash < 0) throw new Java.Net.URISyntaxException(uri, "Missing #Intent");
            var intent = new Intent(ActionView, Android.Net.Uri.Parse(uri.Substring(7, hash - 7)));
            foreach (var part in uri.Substring(hash + 8).Split(';'))
            {
                if (part.StartsWith("action=")) intent.Action = part.Substring(7);
                else if (part.StartsWith("scheme=")) intent.Data = Android.Net.Uri.Parse(part.Substring(7) + ":" + uri.Substring(7, hash - 7));
                else if (part.StartsWith("package=")) intent.SetPackage(part.Substring(8));
            }
            return intent;
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }
        public List<string> Actions { get; } = new List<string>();
        public void AddAction(string action) => Actions.Add(action);
        public bool HasAction(string action) => Actions.Contains(action);
        public int Priority { get; set; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);

        /// <summary>Keeps the broadcast active after OnReceive returns, until Finish is called on the result.</summary>
        public PendingResult GoAsync() => new PendingResult();

        public sealed class PendingResult : Java.Lang.Object
        {
            /// <summary>
            /// Empty in this stub, so calling it ends nothing, unlike Android, where Finish
            /// completes the broadcast that GoAsync held open.
            /// </summary>
            public void Finish() { }
        }
    }

    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> items = new List<Item>();
        public int ItemCount => items.Count;
        public Item GetItemAt(int index) => items[index];
        public void AddItem(Item item) => items.Add(item);

        public class Item : Java.Lang.Object
        {
            public Item(Android.Net.Uri uri) { Uri = uri; }
            public Android.Net.Uri Uri { get; }
        }
    }

    public interface ISharedPreferences : IJavaObject
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        IDictionary<string, object> All { get; }
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    /// <summary>A preference file (the device's XML of typed values); an editor's changes land in it on Commit or Apply.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly string path;

        public SharedPreferences(string path)
        {
            this.path = path;
            // Only string, boolean and int elements are told apart; any other element is read as a
            // long, so Android's float and string-set entries are not supported.
            if (System.IO.File.Exists(path))
                foreach (var value in XElement.Load(path).Elements())
                    values[(string)value.Attribute("name")] = value.Name.LocalName switch
                    {
                        "string" => value.Value,
                        "boolean" => (bool)value.Attribute("value"),
                        "int" => (int)value.Attribute("value"),
                        _ => (long)value.Attribute("value"),
                    };
        }

        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
        /// <summary>
        /// A stored value of another type gives the default here, where Android throws
        /// ClassCastException; for example a key saved with PutInt and read with GetLong returns
        /// defValue.
        /// </summary>
        T Get<T>(string key, T defValue) { lock (values) return values.TryGetValue(key, out var v) && v is T t ? t : defValue; }
        public string GetString(string key, string defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            bool clear;
            public Editor(SharedPreferences owner) { this.owner = owner; }
            ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            /// <summary>
            /// Writes the file at once on the calling thread, unlike Android's Apply, which changes
            /// memory at once and writes the file in the background.
            /// </summary>
            public void Apply() => Commit();
            /// <summary>
            /// Always returns true, and a failed save throws from here instead, where Android's
            /// Commit returns false on a failed write.
            /// </summary>
            public bool Commit()
            {
                lock (owner.values)
                {
                    if (clear) owner.values.Clear();
                    foreach (var change in changes)
                    {
                        if (change.Value == null) owner.values.Remove(change.Key);
                        else owner.values[change.Key] = change.Value;
                    }
                    new XElement("map", owner.values.Select(value => value.Value is string text
                        ? new XElement("string", new XAttribute("name", value.Key), text)
                        : new XElement(value.Value is bool ? "boolean" : value.Value is int ? "int" : "long", new XAttribute("name", value.Key), new XAttribute("value", value.Value)))).Save(owner.path);
                }
                changes.Clear();
                clear = false;
                return true;
            }
        }
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener : IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public enum DialogButtonType
    {
        Negative = -2,
        Neutral = -3,
        Positive = -1,
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class ContentValues : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void Put(string key, string value) => values[key] = value;
        public void Put(string key, int value) => values[key] = value;
        public void Put(string key, long value) => values[key] = value;
        public void Put(string key, bool value) => values[key] = value;
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;

        internal Dictionary<string, object> Values => values;
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>Adds a row to a media collection: a file under the stand-in device's storage, named by its display name.</summary>
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            if (url.Host == Android.Provider.CalendarContract.Authority) return Android.Provider.CalendarContract.Insert(url, values);
            var dir = Java.IO.File.InAppData("media/" + url.LastPathSegment);
            // The file URI points at a file this call does not create, where Android's media
            // provider adds a row and returns a content URI.
            return Android.Net.Uri.FromFile(new Java.IO.File(dir, values.Get(Android.Provider.MediaStore.IMediaColumns.DisplayName)?.ToString() ?? System.Guid.NewGuid().ToString("N")));
        }
        /// <summary>
        /// The URI's path is opened as a local file, so only file URIs work, where Android resolves
        /// content URIs through their provider.
        /// </summary>
        public System.IO.Stream OpenInputStream(Android.Net.Uri uri) => System.IO.File.OpenRead(uri.Path);
        public System.IO.Stream OpenOutputStream(Android.Net.Uri uri) => System.IO.File.Create(uri.Path);
        public ParcelFileDescriptor OpenFileDescriptor(Android.Net.Uri uri, string mode) => ParcelFileDescriptor.Open(new Java.IO.File(uri.Path), mode.Contains("w") ? ParcelFileMode.ReadWrite : ParcelFileMode.ReadOnly);

        /// <summary>The rows of a provider's table (the calendar provider's) that match the selection.</summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
            => uri.Host == Android.Provider.CalendarContract.Authority ? Android.Provider.CalendarContract.Query(uri, projection, selection, selectionArgs) : null;
    }
}

namespace Android.Content
{
    public enum IntentUriType { None = 0, Scheme = 1, AndroidAppScheme = 2 }
}

namespace Android.OS
{
    public static class BatteryManager
    {
        public const string ExtraLevel = "level";
        public const string ExtraScale = "scale";
    }
}
