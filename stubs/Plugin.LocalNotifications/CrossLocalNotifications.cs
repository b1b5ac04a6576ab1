// Stand-in for the Xam.Plugins.Notifier package (Plugin.LocalNotifications): local notifications, written from their callers.
using System;
using Plugin.LocalNotifications.Abstractions;

namespace Plugin.LocalNotifications.Abstractions
{
    public interface ILocalNotifications
    {
        void Show(string title, string body, int id = 0);
    }
}

namespace Plugin.LocalNotifications
{
    public static class CrossLocalNotifications
    {
        public static ILocalNotifications Current { get; } = new ConsoleNotifications();

        /// <summary>
        /// Writes each notification to standard error, the nearest thing to a notification bar here.
        /// </summary>
        private class ConsoleNotifications : ILocalNotifications
        {
            public void Show(string title, string body, int id = 0)
            {
                Console.Error.WriteLine($"[notification {id}] {title}: {body}");
            }
        }
    }
}
