// The console device for native Android apps (stands in for the phone around the Mono.Android stand-in): the main
// thread and looper, the launcher, the camera, the push service and the system dialogs, shown by Screen.
// Init on the thread that runs the screen, Launch the app's first activity, then Screen.Run. The app's data lives in
// ANDROID_DATA (a temporary folder by default); FORMSDEVICE_LOCATION ("lat,lon") sets the GPS fix.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xamarin.Essentials;

namespace AndroidDevice
{
    public static class Device
    {
        internal static MainLoop Loop { get; private set; }

        // Makes the calling thread the device's main thread (Android's main looper) and hands the system's dialogs,
        // the camera and the browser engine to the screen.
        public static void Init(string appName)
        {
            Loop = new MainLoop();
            SynchronizationContext.SetSynchronizationContext(Loop);
            Android.OS.Looper.PrepareMainLooper(Loop, () => Thread.CurrentThread == Loop.Thread);
            StandIn.AppName = appName;
            StandIn.DataDirectory = Path.Combine(Directory.GetParent(Application.Context.FilesDir.Path).FullName, "device");
            StandIn.IsMainThread = () => Thread.CurrentThread == Loop.Thread;
            StandIn.Post = action => Loop.Post(_ => action(), null);
            StandIn.Print = Screen.Print;
            StandIn.Ask = Screen.Ask;
            Android.Webkit.WebView.ScriptEngine = Browser.Run;
            ZXing.Mobile.MobileBarcodeScanner.Camera = scanner => Screen.Camera(scanner.TopText ?? scanner.BottomText);
            ActivityStack.OtherApp += Screen.ShowOtherApp;
            LoadReferencedAssemblies(Assembly.GetEntryAssembly());
        }

        // The launcher: starts the activity as a tap on the app's icon does (a new task).
        public static void Launch(Type activity)
        {
            var intent = new Intent(Application.Context, activity).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
            Application.Context.StartActivity(intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
        }

        // For a host without a screen (a test): runs work with the calling thread as the device's main thread,
        // running the main loop until the work has finished and the app is idle, as the screen waits after a
        // command. What the work, or the app's work queued meanwhile, throws is thrown here.
        public static void Run(Func<Task> work)
        {
            var loop = Loop ?? throw new InvalidOperationException("AndroidDevice.Device.Init must be called first.");
            var context = SynchronizationContext.Current;
            var (thread, onError) = (loop.Thread, loop.OnError);
            var errors = new List<Exception>();
            loop.Thread = Thread.CurrentThread;
            loop.OnError = errors.Add;
            SynchronizationContext.SetSynchronizationContext(loop);
            try
            {
                var task = work();
                while (!task.IsCompleted)
                    loop.RunOne(TimeSpan.FromMilliseconds(20));
                Screen.Settle();
                task.GetAwaiter().GetResult();
                if (errors.Count > 0)
                    ExceptionDispatchInfo.Throw(errors[0]);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
                (loop.Thread, loop.OnError) = (thread, onError);
            }
        }

        // A push message reaching the device (FCM): the app's messaging service (its [Service] whose intent filter
        // takes com.google.firebase.MESSAGING_EVENT) is created and handed the message's data.
        public static void Push(IDictionary<string, string> data)
        {
            Screen.Print($"[push] {string.Join(", ", data.Select(p => $"{p.Key}={p.Value}"))}");
            Deliver(data);
        }

        internal static void Deliver(IDictionary<string, string> data)
        {
            if (MessagingService() == null)
            {
                Screen.Print("(no messaging service in the app: the push is dropped)");
                return;
            }
            Android.OS.Looper.MainLooper.Post(() =>
            {
                var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(MessagingService());
                service.OnCreate();
                service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data) { From = "fcm" });
            });
        }

        internal static Type MessagingService() => AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t)
            && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));

        // A phone loads all of the app's assemblies before its layouts are inflated (their view classes by name);
        // here they load on first use, so the app's references are loaded up front.
        internal static void LoadReferencedAssemblies(Assembly root)
        {
            var seen = new HashSet<string>();
            var pending = new Stack<Assembly>(new[] { root }.Where(a => a != null));
            while (pending.Count > 0)
                foreach (var name in pending.Pop().GetReferencedAssemblies())
                {
                    if (!seen.Add(name.Name) || name.Name.StartsWith("System", StringComparison.Ordinal) || name.Name.StartsWith("Microsoft", StringComparison.Ordinal))
                        continue;
                    try
                    {
                        pending.Push(Assembly.Load(name));
                    }
                    catch (Exception e) when (e is IOException || e is BadImageFormatException)
                    {
                    }
                }
        }

        internal static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
