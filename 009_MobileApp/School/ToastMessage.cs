using System;

[assembly: Xamarin.Forms.Dependency(typeof(MobileApp.ToastMessage))]

namespace MobileApp
{
    /// <summary>
    /// Short notices to the user (errors of the sync, a deleted file); a device without toasts of
    /// its own gets them on the error output.
    /// </summary>
    public class ToastMessage : IToastMessage
    {
        public void LongAlert(string message)
        {
            Console.Error.WriteLine("[toast] " + message);
        }

        public void ShortAlert(string message)
        {
            Console.Error.WriteLine("[toast] " + message);
        }
    }
}
