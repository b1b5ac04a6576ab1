/*
 * Repeating timer that waits dueTime milliseconds, then posts the callback to the UI thread every
 * period milliseconds until cancelled. Because it is a CancellationTokenSource, Cancel, StopTimer
 * and Dispose all end it.
 */
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.Ui.Helper
{
    public class CancellableTimer : CancellationTokenSource, System.IDisposable
    {
        public CancellableTimer(System.Action callback, int dueTime, int period)
        {
            // Each pass checks for cancellation before posting. A cancel therefore stops further
            // posts, but a callback that is already queued still runs.
            async Task task(Task t, object s)
            {
                while (true)
                {
                    if (IsCancellationRequested)
                        break;

                    Task.Run(() => Device.BeginInvokeOnMainThread((System.Action)s));

                    await Task.Delay(period);
                }
            }
            // Cancelling before dueTime elapses cancels the delay, and NotOnCanceled then keeps
            // the loop from ever starting.
            Task.Delay(dueTime, Token).ContinueWith(task, callback, CancellationToken.None,
                TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.NotOnFaulted,
                TaskScheduler.Default);
        }
        public new void Dispose()
        {
            StopTimer();
        }
        public void StopTimer()
        {
            try
            {
                // Any exception from Cancel, such as after the source is disposed, is swallowed,
                // so stopping twice has no effect.
                Cancel();
            }
            catch (System.Exception)
            {
            }
        }
    }
}
