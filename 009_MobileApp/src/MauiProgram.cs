using MobileApp.Logic;
using MobileApp.PlatformControls;
#if ANDROID
using Microsoft.Maui.Graphics;
using MobileApp.PlatformHandlers;
using MobileApp.Platforms.Android;
#endif
using MobileApp.Specific.Common;
using MobileApp.Ui.Customs;
#if ANDROID
using MobileApp.Extensions;
#endif
using Sentry;
using Mopups.Hosting;
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace MobileApp
{
    public static class MauiProgram
    {
        #region Properties

        /// <summary>
        /// The condition tests a literal that is never empty, so the first DSN is always used.
        /// </summary>
        private static string SentryDsn => !string.IsNullOrEmpty("https://<sentry-public-key>@<sentry-host>/<sentry-project-id>") ? "https://<sentry-public-key>@<sentry-host>/<sentry-project-id>" : "https://<sentry-fallback-public-key>@<sentry-host>/<sentry-fallback-project-id>";

        #endregion

        #region Methods

        public static MauiApp CreateMauiApp()
        {
            // Performance and profiling are sampled at 1.0, meaning every transaction is traced.
            var builder = MauiApp.CreateBuilder()
                .UseMauiApp<App>()
                .UseSentry(options =>
                {
                    // --- 1. DSN AUS CODE/CONST ---
                    options.Dsn = SentryDsn;
                    // --- 2. PERFORMANCE ---
                    options.TracesSampleRate = 1.0;
                    options.ProfilesSampleRate = 1.0;
                    // --- 3. ATTACHMENTS (SCREENSHOT) ---
                    options.AttachScreenshot = true;
                    // --- 4. STACKTRACE MODE ---
                    options.StackTraceMode = StackTraceMode.Enhanced;
                    // --- 5. FAILED REQUESTS / HTTP ---
                    options.CaptureFailedRequests = true;
                    // --- 6. ENVIRONMENT (Prod, Dev, Qa) ---
                    options.Environment = "prod";
                    //--- 7. FILTER 
                    options.SetBeforeSend((sentryEvent, hint) =>
                    {
                        var message = sentryEvent.Message?.Message;
                        if (!string.IsNullOrEmpty(message) && message.StartsWith("TELMERIX-MONITOR "))
                        { 
                            // Takes the text after the prefix and its opening "$" up to the next
                            // "$", then re-wraps it, so "TELMERIX-MONITOR $pay$ x" gives "$pay$".
                            // A message lacking a second "$" makes IndexOf return -1 and the slice
                            // throw.
                            var monitorGroup = message["TELMERIX-MONITOR ".Length..]["$".Length..];
                            monitorGroup = monitorGroup[..monitorGroup.IndexOf("$")];
                            monitorGroup = "$" + monitorGroup + "$";
                            // Only groups listed in the comma-separated IncludeSentriesMonitor
                            // setting are sent; every other monitor message is dropped, including
                            // when no data content is loaded yet.
                            var includeSentriesMonitor = LogicState.CurrentDataContent?.IncludeSentriesMonitor;
                            // Handled-Error + IncludeSentriesMonitor.
                            if (!string.IsNullOrEmpty(includeSentriesMonitor) && includeSentriesMonitor.Split(',').Contains(monitorGroup))
                            {
                                // Monitor messages are sent without the screenshot or other
                                // attachments.
                                hint.Attachments.Clear();
                                return sentryEvent;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            // Latest-Error-Mode.
                            if (LogicState.CurrentDataContent?.IgnoredSentriesUnhandled == "1" && sentryEvent.SentryExceptions != null)
                            {
                                if (sentryEvent.SentryExceptions.All(e => e.Mechanism?.Handled == true))
                                {
                                    return null;
                                }
                            }
                            // Message-Content-Mode.
                            if (sentryEvent?.Exception != null)
                            {
                                // The ignore list is chosen per platform and holds "/"-separated
                                // fragments matched case-insensitively against the exception
                                // message.
                                var ignoredList = LogicHelper.IsCurrentPlatformAndroid ? LogicState.CurrentDataContent?.IgnoredSentriesAndroid : LogicState.CurrentDataContent?.IgnoredSentriesIos;
                                if (!string.IsNullOrEmpty(ignoredList))
                                {
                                    foreach (var item in ignoredList.Split('/', StringSplitOptions.RemoveEmptyEntries))
                                    {
                                        if (!string.IsNullOrEmpty(item) && sentryEvent.Exception?.Message != null && sentryEvent.Exception.Message.Contains(item, StringComparison.OrdinalIgnoreCase))
                                        {
                                            return null; // Event wird unterdrückt
                                        }
                                    }
                                }
                            }
                        }
                        return sentryEvent;
                    });
                });
            builder.ConfigureLifecycleEvents(lifecycleBuilder =>
            {
#if ANDROID
                lifecycleBuilder.AddAndroid(a =>
                {
                    // Runs on each activity creation, so the bar colours and the bottom inset are
                    // set again whenever the activity is recreated.
                    a.OnCreate((activity, _) =>
                    {
                        var window = activity.Window;
                        window?.AddFlags(Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);
                        window?.SetStatusBarColor(Colors.Gray.WithLuminosity(0.25f).ToAndroid());
                        window?.SetNavigationBarColor(Colors.Gray.WithLuminosity(0.25f).ToAndroid());
                        // Cached for layout code that reads LogicHelper.SafeAreaInsetsBottom; it
                        // holds the value from the latest activity creation.
                        LogicHelper.SafeAreaInsetsBottom = (int)activity.GetSafeAreaInsetsBottom();
                    });
                });
#endif
            })
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("opensans_regular.ttf", "OpenSansRegular");
                fonts.AddFont("opensans_semibold.ttf", "OpenSansSemibold");
                fonts.AddFont("fa_brands_regular-400.otf", "FA-Brand");
                fonts.AddFont("fa_regular_400.otf", "FA-Regular");
                fonts.AddFont("fa_solid_900.otf", "FA-Solid");
                // Extra fonts are registered under their file name without extension, e.g.
                // "brand.ttf" becomes alias "brand".
                foreach (var font in SpecificCommonConstants.SpecificFonts)
                {
                    fonts.AddFont(font, Path.GetFileNameWithoutExtension(font));
                }
            })
            .ConfigureMauiHandlers(handlers =>
            {
                handlers.AddHandler(typeof(CameraBarcodeReaderView), typeof(CameraBarcodeReaderViewHandler));
                handlers.AddHandler(typeof(CameraView), typeof(CameraViewHandler));
                handlers.AddHandler(typeof(BarcodeGeneratorView), typeof(BarcodeGeneratorViewHandler));
#if ANDROID
                handlers.AddHandler(typeof(ExtendedMap), typeof(ExtendedMapHandler));
                handlers.AddHandler(typeof(PlatformWebView), typeof(PlatformWebViewHandler));
                handlers.AddHandler(typeof(PdfWebView), typeof(PdfWebViewHandler));
                handlers.AddHandler(typeof(SampleView), typeof(SampleViewHandler));
                handlers.AddHandler(typeof(ExtendedDatePicker), typeof(ExtendedDatePickerHandler));
                handlers.AddHandler(typeof(CustomDatePickerNullable), typeof(Platforms.Android.Handlers.CustomDatePickerNullableHandler));
                handlers.AddHandler(typeof(CustomWebView), typeof(Platforms.Android.Handlers.CustomWebViewHandler));
#endif
            })
            .ConfigureLifecycleEvents(events =>
            {
            });

#if ANDROID
            // Fixing TextZoom at 100 keeps web content at the same size regardless of the system
            // font scale.
            Microsoft.Maui.Handlers.WebViewHandler.Mapper.AppendToMapping("CustomZoom", (h, v) =>
            {
                h.PlatformView.Settings.TextZoom = 100; // Verhindert Anpassung durch Systemzoom
            });
            Microsoft.Maui.Handlers.TimePickerHandler.Mapper.AppendToMapping("DisabledColorFix", (h, v) =>
            {
                var platformView = h.PlatformView;

                // The colour resource is looked up by name at runtime; GetIdentifier returns 0
                // when it is missing, and then the default text colour is kept.
                var resId = MainActivity.Instance?.Resources?.GetIdentifier("color_disabled_selector", "color", MainActivity.Instance.PackageName);
                if (resId.HasValue && resId.Value != 0)
                {
                    platformView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(MainActivity.Instance, resId.Value));
                }
            });
            // Same disabled-colour selector as for time pickers, applied to entries.
            Microsoft.Maui.Handlers.EntryHandler.Mapper.AppendToMapping("DisabledColorFix", (h, v) =>
            {
                var platformView = h.PlatformView;

                var resId = MainActivity.Instance?.Resources?.GetIdentifier("color_disabled_selector", "color", MainActivity.Instance.PackageName);
                if (resId.HasValue && resId.Value != 0)
                {
                    platformView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(MainActivity.Instance, resId.Value));
                }
            });
#endif


            // Mopups must be configured before Build so popup services are registered with the
            // app.
            builder.ConfigureMopups();

            return builder.Build();
        }

        #endregion
    }
}
