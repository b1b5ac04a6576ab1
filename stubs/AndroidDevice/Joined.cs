// The Android device under a head whose pages another toolkit draws (Xamarin.Forms or .NET MAUI): that toolkit's
// console device (stubs/FormsDevice, stubs/MauiDevice) holds the main thread and the screen, and Android joins it.
// Init, on that device's main thread once it is set up, with the head's assembly: that device's loop becomes
// Android's main looper, the app's Application (its [Application] class, the first one made in the process) is
// created, its messaging service gets the FCM token and its boot receivers BOOT_COMPLETED; Launch starts the activity
// its attributes mark MainLauncher, as a tap on the app's icon does. What Android shows over the pages reaches that
// screen through its Print and Ask: toasts and other apps' intents as lines, a notification as it is posted (a
// heads-up: `answer Open` opens it), the app's Android dialogs (answered with one of their buttons, back cancels),
// the camera and gallery (answered with the path of an image file). Locate gives the device's GPS fix
// (FORMSDEVICE_LOCATION at the start, then the screen's `locate`) to Android's location manager; Push hands a push
// message that reached that device to the app's messaging service; Lines reads what a native view draws (a renderer's,
// for that device's screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Widget;

namespace AndroidDevice
{
    public static class Joined
    {
        static Action<string> print;
        static Func<string, string, string[], Task<string>> ask;
        static Assembly head;

        // head: the head's assembly (its activities, receivers and services); isMainThread tells that device's main thread.
        public static Application Init(Assembly head, Action<string> print, Func<string, string, string[], Task<string>> ask, Func<bool> isMainThread)
        {
            (Joined.head, Joined.print, Joined.ask) = (head, print, ask);
            Device.LoadReferencedAssemblies(head);
            var type = AppTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
            var application = type == null ? null : (Application)(type.GetConstructor(Type.EmptyTypes) != null
                ? Activator.CreateInstance(type)
                : Activator.CreateInstance(type, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer));
            // As on Android, .NET's documents folder is the app's files folder.
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Directory.CreateDirectory(Application.Context.FilesDir.Path).FullName);
            Android.OS.Looper.PrepareMainLooper(SynchronizationContext.Current, isMainThread);
            Android.Webkit.WebView.ScriptEngine = Browser.Run;
            // The system's own dialogs (the biometric prompt) are asked on that screen too.
            Android.App.AndroidDevice.Current.SystemDialog = ask;
            ActivityStack.OtherApp += OtherApp;
            ActivityStack.OtherAppTakes = intent => intent.Action == Intent.ActionPick || intent.Action == Intent.ActionGetContent || intent.Action == Android.Provider.MediaStore.ActionImageCapture;
            Android.App.AndroidDevice.Current.Shown += shown => Android.OS.Looper.MainLooper.Post(() => Show(shown));
            var position = Environment.GetEnvironmentVariable("FORMSDEVICE_LOCATION")?.Split(',');
            if (position?.Length == 2)
                Locate(double.Parse(position[0], CultureInfo.InvariantCulture), double.Parse(position[1], CultureInfo.InvariantCulture));
            application?.OnCreate();
            // FCM hands the app's messaging service the device's registration token.
            if (Device.MessagingService() is Type messaging)
                Android.OS.Looper.MainLooper.Post(() =>
                {
                    var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(messaging);
                    service.OnCreate();
                    service.OnNewToken(Firebase.Messaging.FirebaseMessaging.Instance.GetToken().Result.ToString());
                });
            // The phone has started: the app's receivers of BOOT_COMPLETED get it.
            foreach (var receiver in AppTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(Intent.ActionBootCompleted))))
                Android.OS.Looper.MainLooper.Post(() => ((BroadcastReceiver)Activator.CreateInstance(receiver)).OnReceive(Application.Context, new Intent(Intent.ActionBootCompleted)));
            return application;
        }

        // The launcher: the app's activity marked MainLauncher; where several are, the one named, else the first by name.
        public static void Launch(string name = null)
        {
            var launchers = AppTypes().Where(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true).OrderBy(t => t.FullName, StringComparer.Ordinal).ToList();
            Device.Launch(launchers.FirstOrDefault(t => t.Name == name) ?? launchers.First());
        }

        // A push message that reached the device (the toolkit's screen printed it) goes to the app's messaging service.
        public static void Push(IDictionary<string, string> data) => Device.Deliver(data);

        static IEnumerable<Type> AppTypes() => Device.Types(head);

        // The lines of what an Android view draws (a renderer's native view or a handler's platform view, for a toolkit
        // screen showing it), read as the device's own screen reads a window; null for another toolkit's view.
        public static IEnumerable<(string Text, Action Tap, Action<string> Type, Action<string> Pick)> Lines(object view)
        {
            if (view is not Android.Views.View android)
                return null;
            var lines = new List<Line>();
            new ScreenWalker(lines).Walk(android, 0);
            return lines.Select(l => (l.Text, l.Tap, l.Type, l.Pick));
        }

        // The device's GPS fix (the toolkit screen's `locate`), as Android's location manager's.
        public static void Locate(double latitude, double longitude)
        {
            var manager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
            manager.SetTestProviderLocation(LocationManager.GpsProvider, new Location(LocationManager.GpsProvider) { Latitude = latitude, Longitude = longitude, Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
        }

        static void Show(Java.Lang.Object shown)
        {
            switch (shown)
            {
                case Toast toast:
                    print($"(toast) {toast.Text}");
                    break;
                case Notification notification when (notification.Flags & NotificationFlags.GroupSummary) == 0:
                    print($"(notification) {notification.Title}: {notification.Text}");
                    if (notification.ContentIntent?.Kind == "activity" && (notification.Flags & NotificationFlags.OngoingEvent) == 0)
                        Open(notification);
                    break;
                case ProgressDialog progress:
                    print($"(busy) {progress.Message}");
                    break;
                case AlertDialog alert when alert.IsShowing:
                    var items = alert.ListView?.Items ?? Array.Empty<string>();
                    var buttons = alert.ButtonTexts.OrderBy(b => -b.which).ToList();
                    Answer(alert, alert.Title, alert.Message, items.Concat(buttons.Select(b => b.text)).ToArray(), index =>
                    {
                        if (index < items.Length)
                            alert.ChooseItem(index);
                        else
                            alert.Tap(buttons[index - items.Length].which);
                    });
                    break;
                case Dialog dialog when dialog.IsShowing:
                    var lines = new List<Line>();
                    new ScreenWalker(lines).Walk(dialog.Window.DecorView, 0);
                    var taps = lines.Where(l => l.Tap != null).ToList();
                    var texts = string.Join(Environment.NewLine, lines.Where(l => l.Tap == null).Select(l => l.Text));
                    Answer(dialog, dialog.Title, texts, taps.Select(l => l.Name).ToArray(), index => taps[index].Tap());
                    break;
            }
        }

        // A heads-up notification: opening it sends its intent, as a tap in the notification shade does.
        static async void Open(Notification notification)
        {
            if (await ask($"(notification) {notification.Title}", notification.Text, new[] { "Open" }) != "Open")
                return;
            var manager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
            lock (manager.Posted)
                foreach (var id in manager.Posted.Where(p => p.Value == notification && (notification.Flags & NotificationFlags.AutoCancel) != 0).Select(p => p.Key).ToList())
                    manager.Posted.Remove(id);
            Application.Context.StartActivity(notification.ContentIntent.Intent);
        }

        // An Android dialog over the pages, while it shows: one of its buttons, or back, which cancels it.
        static async void Answer(Dialog dialog, string title, string message, string[] buttons, Action<int> tap)
        {
            var answer = await ask(string.IsNullOrEmpty(title) ? "(dialog)" : title, message, buttons);
            if (!dialog.IsShowing)
                return;
            if (answer == null)
            {
                if (dialog.Cancelable)
                    dialog.Cancel();
                else
                    Show(dialog);
                return;
            }
            tap(Array.IndexOf(buttons, answer));
        }

        // Another app: the gallery hands back the image file whose path is typed, the camera writes it where the app
        // asked (its picture); the others print (the browser …).
        static async void OtherApp(Intent intent)
        {
            var camera = intent.Action == Android.Provider.MediaStore.ActionImageCapture;
            if (!camera && intent.Action != Intent.ActionPick && intent.Action != Intent.ActionGetContent)
            {
                Screen.ShowOtherApp(intent);
                return;
            }
            var path = await ask(camera ? "Camera" : "Gallery", "the path of an image file", Array.Empty<string>());
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                ActivityStack.Answer(intent, Result.Canceled, null);
            else if (camera)
            {
                var output = (Android.Net.Uri)intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput);
                Directory.CreateDirectory(Path.GetDirectoryName(output.Path));
                using (var picture = Application.Context.ContentResolver.OpenOutputStream(output))
                using (var file = File.OpenRead(path))
                    file.CopyTo(picture);
                ActivityStack.Answer(intent, Result.Ok, null);
            }
            else
                ActivityStack.Answer(intent, Result.Ok, new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(path)))));
        }
    }
}
