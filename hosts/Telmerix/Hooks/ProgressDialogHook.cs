using System;
using MobileApp.Logic.Platform.Hook;

namespace Telmerix.Hooks
{
    /// <summary>
    /// IProgressDialogHook on a machine: the dialog is written to the console (no platform dialog);
    /// it keeps its title, message and progress, and Cancel raises Cancelled.
    /// </summary>
    public class ProgressDialogHook : IProgressDialogHook
    {
        public event EventHandler<EventArgs> Cancelled;

        public bool IsShown { get; private set; }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public int Current { get; private set; }

        public int Max { get; private set; }

        public void Show(string title, string message, bool indeterminate, bool allowCancel)
        {
            IsShown = true;
            DisplayLabels(title, message);
        }

        public void DisplayLabels(string title, string message)
        {
            Title = title;
            Message = message;
            FormsDevice.Screen.Print($"[progress] {title} {message}");
        }

        public void Hide()
        {
            IsShown = false;
        }

        public void Resume()
        {
            IsShown = true;
        }

        public void CurrentProgress(int current, int max)
        {
            Current = current;
            Max = max;
        }

        /// <summary>
        /// The user cancels the dialog.
        /// </summary>
        public void Cancel()
        {
            Cancelled?.Invoke(this, EventArgs.Empty);
        }
    }
}
