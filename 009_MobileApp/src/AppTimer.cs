/*
 * Runs a callback on the main thread at a fixed interval through the platform timer until stopped.
 * Start captures the current cancellation source in the timer closure. Each tick checks that
 * source, then queues work on the thread pool, which posts the callback to the main thread. Stop
 * cancels the old source and swaps in a fresh one, so the running loop ends at its next tick and a
 * later Start watches a source that isn't cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

public class AppTimer
{
    private readonly TimeSpan timespan;
    private readonly Action callback;
    /// <summary>
    /// Replaced rather than reset on each Stop, so each Start's ticks only see the instance that
    /// was current when that Start ran.
    /// </summary>
    private CancellationTokenSource cancellation;

    public bool IsRunning { get; internal set; }

    public AppTimer(TimeSpan timespan, Action callback)
    {
        this.timespan = timespan;
        this.callback = callback;
        this.cancellation = new CancellationTokenSource();
    }

    public void Start()
    {
        IsRunning = true;
        var cts = this.cancellation; // safe copy
        Device.StartTimer(timespan, () =>
        {

            // Returning false tells Device.StartTimer to stop rescheduling this loop.
            if (cts.IsCancellationRequested)
            {
                IsRunning = false;
                return false;
            }
            try
            {
                _ = Task.Run(() =>
                {
                    // Stop clears this flag, so a tick already queued before Stop posts no
                    // callback.
                    if (IsRunning)
                    {
                        try
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                try
                                {
                                    callback.Invoke();
                                }
                                catch (Exception ex)
                                {
                                    _ = ex;
                                }
                                return;
                            });
                        }
                        catch (Exception ex)
                        {
                            _ = ex;
                        }
                    }
                    return;
                });
            }
            catch (Exception ex)
            {
                _ = ex;
            }
            IsRunning = true;
            // Returning true schedules another tick one full interval later.
            return true;
        });
    }

    public void Stop()
    {
        IsRunning = false;
        Interlocked.Exchange(ref this.cancellation, new CancellationTokenSource()).Cancel();
    }
}
