// Stand-in for the Acr.UserDialogs package (dialogs, toasts and loading overlays), written from its
// callers: the dialogs are written to the console; a confirm is answered by ConfirmResponder.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public partial interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
        void ShowLoading(string title = null);
        void HideLoading();
    }

    public static class UserDialogs
    {
        /// <summary>
        /// The dialogs every caller uses; a host may put its own in place.
        /// </summary>
        public static IUserDialogs Instance { get; set; } = new ConsoleUserDialogs();
    }

    /// <summary>
    /// Writes each dialog to the console. ConfirmResponder gets the message, title, OK and cancel
    /// texts and gives the answer; while it is unset a confirm is answered with OK.
    /// </summary>
    public partial class ConsoleUserDialogs : IUserDialogs
    {
        public Func<string, string, string, string, Task<bool>> ConfirmResponder { get; set; }

        // The message of the loading overlay on screen, null while none is shown.
        private string loadingMessage;

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            Write("alert", title, message, okText ?? "OK");
            return new Closer();
        }

        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        public async Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            okText = okText ?? "OK";
            cancelText = cancelText ?? "Cancel";
            Write("confirm", title, message, okText + " / " + cancelText);
            var answer = ConfirmResponder == null || await ConfirmResponder(message, title, okText, cancelText);
            Console.WriteLine("[confirm] answered " + (answer ? okText : cancelText));
            return answer;
        }

        public void ShowLoading(string title = null)
        {
            loadingMessage = title ?? string.Empty;
            Console.WriteLine("[loading] " + loadingMessage);
        }

        public void HideLoading()
        {
            if (loadingMessage != null)
            {
                Console.WriteLine("[loading done] " + loadingMessage);
            }
            loadingMessage = null;
        }

        private static void Write(string kind, string title, string message, string buttons)
        {
            Console.WriteLine($"[{kind}] {(string.IsNullOrEmpty(title) ? string.Empty : title + ": ")}{message} [{buttons}]");
        }

        private class Closer : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
