// The console device for .NET MAUI apps (stands in for the phone and its MAUI platform: the main thread and
// dispatcher, the application and its window, Essentials' platform part), as stubs/FormsDevice is for the
// Xamarin.Forms apps. Init before the app's MauiApp is built, then Screen.Run(mauiApp, ...) starts the app as the
// platform does and shows it. Everything the device keeps for an app lives in ~/.formsdevice/<app>
// (FORMSDEVICE_HOME names another base folder): preferences.json, securestorage.json, device.json, files/, cache/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;

namespace MauiDevice
{
    public static class Device
    {
        static readonly Dictionary<string, string> Identity = new Dictionary<string, string>();
        static readonly DeviceConnectivity Network = new DeviceConnectivity();
        static DeviceGeolocation gps;
        static string dataDirectory;

        internal static MainLoop Loop { get; private set; }

        internal static MauiContext Context { get; private set; }

        public static string AppName { get; private set; } = Assembly.GetEntryAssembly()?.GetName().Name ?? "app";

        // ~/.formsdevice/<app> unless FORMSDEVICE_HOME names another base folder.
        public static string DataDirectory => dataDirectory ??= Path.Combine(Environment.GetEnvironmentVariable("FORMSDEVICE_HOME")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".formsdevice"), AppName);

        // This device's id for the app, made on first use and kept in device.json.
        public static string DeviceId => IdentityValue("deviceId", () => Guid.NewGuid().ToString("N"));

        // An exception the app's work on the main thread threw and nothing caught (the screen prints it as a crash
        // report): handed to what a platform start registers for the runtime's unhandled exceptions.
        public static event Action<Exception> UnhandledException;

        internal static void Crashed(Exception exception) => UnhandledException?.Invoke(exception);

        // The app's window, once Start has made it.
        public static Window Window { get; private set; }

        // A push notification reaching the device (the `push` command, or Push from a host), raised on the main thread.
        public static event Action<IDictionary<string, string>> PushReceived;

        // Makes the calling thread the device's main thread and gives MAUI what a platform gives it.
        public static void Init(string appName)
        {
            if (string.IsNullOrWhiteSpace(appName))
                throw new ArgumentNullException(nameof(appName));
            AppName = appName;
            dataDirectory = null;
            Identity.Clear();
            Window = null;
            PushReceived = null;

            // A phone always has a language: this machine's, English (US) where it has none.
            if (string.IsNullOrEmpty(CultureInfo.CurrentUICulture.Name))
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");

            Loop = new MainLoop();
            SynchronizationContext.SetSynchronizationContext(Loop);
            var dispatcher = new DeviceDispatcher(Loop);
            DispatcherProvider.SetCurrent(dispatcher);
            Platform(typeof(MainThread), "SetCustomImplementation", (Func<bool>)(() => Thread.CurrentThread == Loop.Thread), (Action<Action>)(action => dispatcher.Dispatch(action)));
            Platform(typeof(Preferences), "SetDefault", new DevicePreferences());
            Platform(typeof(SecureStorage), "SetDefault", new DeviceSecureStorage());
            Platform(typeof(FileSystem), "SetCurrent", new DeviceFileSystem());
            Platform(typeof(Connectivity), "SetCurrent", Network);
            Platform(typeof(DeviceInfo), "SetCurrent", new DeviceInformation());
            Platform(typeof(AppInfo), "SetCurrent", new ApplicationInformation());
            var otherApps = new OtherApps();
            Platform(typeof(Launcher), "SetDefault", otherApps);
            Platform(typeof(Browser), "SetDefault", otherApps);
            Platform(typeof(Share), "SetDefault", otherApps);
            Platform(typeof(Geocoding), "SetCurrent", new DeviceGeocoding());
            Platform(typeof(Geolocation), "SetDefault", gps = new DeviceGeolocation());
            Platform(typeof(MediaPicker), "SetDefault", new DeviceCamera());
            DevicePermissions.Install();
            DependencyService.RegisterSingleton<IFontNamedSizeService>(new DeviceFontNamedSizes());
        }

        // What the platform does with a built app: makes the application from its services, then its window (with
        // the platform's handler, so the window's pages can show dialogs), created and activated, which starts the
        // app (OnStart). A window the app has already opened (a MAUI Android head's MauiAppCompatActivity makes it
        // from the application's services) is the one shown.
        public static Window Start(MauiApp app)
        {
            _ = Loop ?? throw new InvalidOperationException("MauiDevice.Device.Init must be called first.");
            Context = new MauiContext(new DeviceServices(app.Services));
            var application = app.Services.GetRequiredService<IApplication>();
            if (application is Application controls)
                Application.Current = controls;
            var window = (Window)(application.Windows.FirstOrDefault() ?? application.CreateWindow(new ActivationState(Context)));
            // The window this device started before (the screen run again on the app) comes back, as the app does.
            var back = window == Window;
            window.Handler = new DeviceWindowHandler(Context);
            Window = window;
            Attach(window.Page);
            window.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == Window.PageProperty.PropertyName)
                    Attach(window.Page);
            };
            try
            {
                if (back)
                    ((IWindow)window).Resumed();
                else
                    ((IWindow)window).Created();
            }
            finally
            {
                ((IWindow)window).Activated();
            }
            return window;
        }

        // The app goes to the background (OnSleep), as when the user leaves it.
        public static void Stop()
        {
            if (Window is IWindow window && Window.IsActivated)
            {
                window.Deactivated();
                window.Stopped();
            }
        }

        // For a host without a screen (a test): runs work with the calling thread as the device's main thread,
        // running the main loop until the work has finished and the app is idle, as the screen waits after a
        // command. What the work, or the app's work queued meanwhile, throws is thrown here.
        public static void Run(Func<Task> work)
        {
            var loop = Loop ?? throw new InvalidOperationException("MauiDevice.Device.Init must be called first.");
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
                Screen.Settle(loop);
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

        // Switches the device's network on or off; Connectivity.ConnectivityChanged tells the app.
        public static void SetOnline(bool online) => Network.Change(online ? NetworkAccess.Internet : NetworkAccess.None);

        // The GPS fix the device reports through Geolocation.
        public static void SetLocation(double latitude, double longitude) => gps.Set(new Location(latitude, longitude));

        public static void Push(IDictionary<string, string> data)
        {
            Screen.Print($"[push] {string.Join(", ", data.Select(p => $"{p.Key}={p.Value}"))}");
            Loop.Post(_ => PushReceived?.Invoke(data), null);
        }

        static readonly MethodInfo FlushPendingActions = typeof(Page).GetMethod("FlushPendingActions", BindingFlags.NonPublic | BindingFlags.Instance)
            ?? throw new MissingMethodException(nameof(Page), "FlushPendingActions");

        // A page on the screen gets the platform's handler, as a platform makes one for each page it shows: from then
        // on MAUI treats it as shown (its dialogs are sent, its window subscribes to them). With a platform joined
        // (Screen.PlatformLines), its views whose registered handler has a platform view get that handler, as the
        // platform makes them for the page's content, now and as they are added. Its web views with no platform view
        // load their pages.
        internal static void Attach(Page page)
        {
            if (page == null || page.Handler != null || Context == null)
                return;
            page.Handler = page is IStackNavigationView ? new DeviceStackNavigationHandler(Context) : new DevicePageHandler(Context);
            // What the page asked of the platform before it had a handler (a dialog of a window the head opened before
            // the screen showed it) is sent now, as MAUI sends it once such a page is navigated to.
            FlushPendingActions.Invoke(page, new object[] { page, EventArgs.Empty });
            foreach (var element in page.GetVisualTreeDescendants().OfType<Element>())
                MakePlatformView(element);
            page.DescendantAdded += (sender, e) => MakePlatformView(e.Element);
        }

        static void MakePlatformView(Element element)
        {
            if (Screen.PlatformLines != null && element is View { Handler: null } view)
                for (var handler = Context.Handlers.GetHandlerType(view.GetType()); handler != null; handler = handler.BaseType)
                    if (handler.IsGenericType && handler.GetGenericTypeDefinition() == typeof(ViewHandler<,>))
                    {
                        if (handler.GetGenericArguments()[1] != typeof(object))
                            view.ToHandler(Context);
                        break;
                    }
            WebViews.Attach(element);
        }

        // MAUI's own hooks for a platform's Essentials (internal setters of the static classes).
        static void Platform(Type type, string method, params object[] arguments) =>
            (type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic) ?? throw new MissingMethodException(type.Name, method)).Invoke(null, arguments);

        static string IdentityValue(string key, Func<string> make)
        {
            lock (Identity)
            {
                var path = Path.Combine(DataDirectory, "device.json");
                if (Identity.Count == 0 && File.Exists(path))
                    foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)))
                        Identity[pair.Key] = pair.Value;
                if (!Identity.TryGetValue(key, out var value))
                {
                    Identity[key] = value = make();
                    Directory.CreateDirectory(DataDirectory);
                    File.WriteAllText(path, JsonSerializer.Serialize(Identity));
                }
                return value;
            }
        }
    }

    // The named font sizes of the device's platform (Android's, in device-independent units), as
    // Device.GetNamedSize reads them.
    internal sealed class DeviceFontNamedSizes : IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Subtitle => 16,
            NamedSize.Title => 24,
            _ => 14,
        };
    }

    // The platform's handlers of the window and of a page: no platform view to keep in step, only the app's context.
    internal sealed class DeviceWindowHandler : ElementHandler<IWindow, object>
    {
        internal DeviceWindowHandler(IMauiContext context) : base(new PropertyMapper<IWindow, DeviceWindowHandler>()) => SetMauiContext(context);

        protected override object CreatePlatformElement() => new object();
    }

    internal sealed class DevicePageHandler : ViewHandler<IView, object>
    {
        internal DevicePageHandler(IMauiContext context) : base(new PropertyMapper<IView, DevicePageHandler>()) => SetMauiContext(context);

        protected override object CreatePlatformView() => new object();
    }

    // The platform's handler of a navigation page: its pages follow the stack asked for at once, as a platform's
    // navigation finishes (a push or pop waits for that).
    internal sealed class DeviceStackNavigationHandler : ViewHandler<IStackNavigationView, object>
    {
        static readonly CommandMapper<IStackNavigationView, DeviceStackNavigationHandler> Commands = new CommandMapper<IStackNavigationView, DeviceStackNavigationHandler>
        {
            [nameof(IStackNavigation.RequestNavigation)] = (handler, view, request) => view.NavigationFinished(((NavigationRequest)request).NavigationStack),
        };

        internal DeviceStackNavigationHandler(IMauiContext context) : base(new PropertyMapper<IStackNavigationView, DeviceStackNavigationHandler>(), Commands) => SetMauiContext(context);

        protected override object CreatePlatformView() => new object();
    }

    // The app's services as the platform's context hands them to MAUI, with the screen's dialogs for the alerts,
    // action sheets and prompts of the pages (the keyed services MAUI asks a platform for).
    internal sealed class DeviceServices : IServiceProvider, IKeyedServiceProvider
    {
        readonly IServiceProvider services;

        internal DeviceServices(IServiceProvider services) => this.services = services;

        public object GetService(Type serviceType) => serviceType == typeof(IServiceProvider) || serviceType == typeof(IKeyedServiceProvider) ? this : services.GetService(serviceType);

        public object GetKeyedService(Type serviceType, object serviceKey) => serviceKey switch
        {
            "Microsoft.Maui.Controls.DisplayAlert" when serviceType == typeof(Func<Page, AlertArguments, Task<bool>>) => (Func<Page, AlertArguments, Task<bool>>)Screen.Alert,
            "Microsoft.Maui.Controls.DisplayActionSheet" when serviceType == typeof(Func<Page, ActionSheetArguments, Task<string>>) => (Func<Page, ActionSheetArguments, Task<string>>)Screen.ActionSheet,
            "Microsoft.Maui.Controls.DisplayPrompt" when serviceType == typeof(Func<Page, PromptArguments, Task<string>>) => (Func<Page, PromptArguments, Task<string>>)Screen.Prompt,
            _ => (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey),
        };

        public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service for {serviceType} under {serviceKey}.");
    }
}
