// Stand-in for the Acr.UserDialogs package: toasts and their default settings, written from their callers. A toast
// is written to the console with its colour, position and duration.
using System;
using System.Drawing;

namespace Acr.UserDialogs
{
    public enum ToastPosition
    {
        Bottom,
        Top
    }

    /// <summary>The settings every toast takes unless it sets its own.</summary>
    public class ToastConfig
    {
        public static TimeSpan DefaultDuration { get; set; } = TimeSpan.FromSeconds(2.5);

        public static ToastPosition DefaultPosition { get; set; } = ToastPosition.Bottom;

        public static Color? DefaultBackgroundColor { get; set; }
    }

    public partial interface IUserDialogs
    {
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
    }

    public partial class ConsoleUserDialogs
    {
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            var color = ToastConfig.DefaultBackgroundColor;
            var duration = dismissTimer ?? ToastConfig.DefaultDuration;
            Console.WriteLine($"[toast {ToastConfig.DefaultPosition.ToString().ToLowerInvariant()}" +
                $"{(color.HasValue ? " #" + color.Value.ToArgb().ToString("X8") : string.Empty)} {duration.TotalSeconds:0.#}s] {title}");
            return new Closer();
        }
    }
}
