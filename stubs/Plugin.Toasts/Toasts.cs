// Stand-in for the Toasts.Forms.Plugin package: toast notifications, written from their callers.
// A machine has no notification area, so each toast is written to the console.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Plugin.Toasts
{
    public enum ToastNotificationType
    {
        Info,
        Success,
        Error,
        Warning
    }

    public interface IToastNotificator
    {
        Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null);
    }

    /// <summary>
    /// The platform's notificator; Init registers it with the DependencyService, as the platform
    /// project does on a phone.
    /// </summary>
    public class ToastNotification : IToastNotificator
    {
        public static void Init()
        {
            DependencyService.Register<IToastNotificator, ToastNotification>();
        }

        public Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null)
        {
            Console.WriteLine($"[toast {type}] {title}: {description}");
            return Task.FromResult(true);
        }
    }
}
