using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MobileApp;

namespace Panel
{
    /// <summary>
    /// The platform's time picker (UserDialogs.TimePromptAsync, the stand time of the remote control page): asked on
    /// the screen with the preset time; "answer hh:mm" picks a time, an empty answer keeps the preset, "back" cancels.
    /// </summary>
    public static class TimePicker
    {
        public static async Task<TimePromptResult> Ask(TimePromptConfig config)
        {
            var preset = config.SelectedTime ?? TimeSpan.Zero;
            var answer = await FormsDevice.Screen.Ask(config.Title, $"{preset:hh\\:mm} (hh:mm; {config.OkText} / {config.CancelText})");
            if (answer == null)
                return new TimePromptResult(false, preset);
            return string.IsNullOrWhiteSpace(answer) ? new TimePromptResult(true, preset)
                : TimeSpan.TryParseExact(answer.Trim(), new[] { "h\\:mm", "hh\\:mm" }, CultureInfo.InvariantCulture, out var time) ? new TimePromptResult(true, time)
                : new TimePromptResult(false, preset);
        }
    }

    public static class Program
    {
        public static void Main()
        {
            FormsDevice.Device.Init("Panel");
            Start(Console.In, Console.Out);
        }

        /// <summary>What the platform head does once the device is up: its dialogs for the app, then the real App on the screen.</summary>
        public static void Start(TextReader input, TextWriter output)
        {
            ((ConsoleUserDialogs)UserDialogs.Instance).TimePromptResponder = TimePicker.Ask;
            FormsDevice.Screen.Run(new App(), input, output);
        }
    }
}
