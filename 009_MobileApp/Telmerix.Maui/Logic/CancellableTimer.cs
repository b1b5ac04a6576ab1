/*
 * Both constructors start the loop at once without awaiting it; the synchronous one wraps its
 * action as a completed task. StopTimer and a zero interval cancel the same token, which ends the
 * loop at the next delay or at the loop's check, and IsCancellationRequested then reads true.
 */
namespace MobileApp.Logic
{
    /// <summary>
    /// Runs an action after a delay and then at each interval, on a thread-pool thread, until StopTimer
    /// (LocationDetector's polling of the position, WebElement's watch of a page's load).
    /// </summary>
    public class CancellableTimer
    {
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        public CancellableTimer(Action action, int delayInMilliseconds = 0, int intervalInMilliseconds = 0)
        {
            _ = Run(() =>
            {
                action();
                return Task.CompletedTask;
            }, delayInMilliseconds, intervalInMilliseconds);
        }

        public CancellableTimer(Func<Task> action, int delayInMilliseconds = 0, int intervalInMilliseconds = 0)
        {
            _ = Run(action, delayInMilliseconds, intervalInMilliseconds);
        }

        public bool IsCancellationRequested => cancellation.IsCancellationRequested;

        public void StopTimer() => cancellation.Cancel();

        // Without an interval the action runs once.
        private async Task Run(Func<Task> action, int delay, int interval)
        {
            try
            {
                // Negative delays become 0; a delay of -1 would otherwise wait forever.
                await Task.Delay(Math.Max(0, delay), cancellation.Token).ConfigureAwait(false);
                do
                {
                    try
                    {
                        await action().ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        // A failing run is only logged, and the timer goes on to its next run.
                        Logger.LogError(e);
                    }

                    if (interval <= 0)
                    {
                        cancellation.Cancel();
                    }
                    else
                    {
                        // StopTimer during this wait throws TaskCanceledException, which is caught
                        // below. During a run, StopTimer ends the loop at the while check.
                        await Task.Delay(interval, cancellation.Token).ConfigureAwait(false);
                    }
                }
                while (!cancellation.IsCancellationRequested);
            }
            catch (TaskCanceledException)
            {
            }
        }
    }
}
