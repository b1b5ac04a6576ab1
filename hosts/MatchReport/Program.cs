using System;
using System.IO;
using Acr.UserDialogs;
using MobileApp;
using MobileApp.DependencyService;

namespace MatchReport
{
    public static class Program
    {
        public static void Main()
        {
            StartDevice();
            Run(Console.In, Console.Out);
        }

        /// <summary>
        /// The device with what the platform head gives the app: its documents folder (where PdfPage keeps the
        /// PDFs it downloads) and the loading dialog, through DependencyService. Call on the thread that runs the
        /// screen, before the App is created.
        /// </summary>
        public static void StartDevice()
        {
            FormsDevice.Device.Init("MatchReport");
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR",
                Directory.CreateDirectory(Path.Combine(FormsDevice.Device.DataDirectory, "documents")).FullName);
            Xamarin.Forms.DependencyService.Register<ILoadingDialog, LoadingDialog>();
        }

        /// <summary>Starts the app on the device's screen, with the platform's dialogs and renderers, until quit.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            // The platform's confirm dialogs wait for the user's answer on the screen.
            if (UserDialogs.Instance is ConsoleUserDialogs dialogs)
                dialogs.ConfirmResponder = async (message, title, ok, cancel) => await FormsDevice.Screen.Ask(title, message, ok, cancel) == ok;

            var app = new App();
            Renderers.Attach(app);
            FormsDevice.Screen.Run(app, input, output);
        }
    }
}
