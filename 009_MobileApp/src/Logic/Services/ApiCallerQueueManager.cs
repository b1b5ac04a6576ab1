namespace MobileApp.Logic.Services;

using System;
using System.Threading.Tasks;

/// <summary>
/// Provides the basic procedures to allow API calls that take time to return data and also allow retries.
/// </summary>
public class ApiCallerQueueManager
{
    /// <summary>
    /// Retry delay in milliseconds; it doubles after each retry up to 5000, giving waits of 1000,
    /// 2000, 4000, 5000, 5000.
    /// </summary>
    private const int RetryWatingTimeInitial = 1000;
    public const int RetryWaitingTimeMax = 5000;

    private ApiCaller? apiCaller;

    /// <summary>
    /// Set to null by Stop, after which new enqueues complete at once without calling.
    /// </summary>
    private WeakReference<IApiCallerDone>? parentView;

    private volatile int retryCount;

    private volatile int retryWatingTimeCurrent = RetryWatingTimeInitial;

    /// <summary>
    /// Set by Resume and cleared by Stop; nothing in this class reads it to gate calls.
    /// </summary>
    private volatile bool running;

    /// <summary>
    /// Initializes a new instance of the <see cref="ApiCallerQueueManager"/> class.
    /// </summary>
    /// <param name="parentView">Parent.</param>
    public ApiCallerQueueManager(IApiCallerDone parentView)
    {
        this.parentView = new(parentView);
    }

    /// <summary>
    /// Gets the number of times that the current request has been retried after the first call was made.
    /// </summary>
    /// <value>
    /// The retry count.
    /// </value>
    public int RetryCount => this.retryCount;

    /// <summary>
    /// Stop the queue processor.
    /// </summary>
    public void Stop()
    {
        this.parentView = null;

        this.running = false;
    }

    /// <summary>
    /// Enqueue a new caller.
    /// </summary>
    /// <param name="call">A waiting call.</param>
    /// <returns>A task.</returns>
    public Task EnqueueCaller(CallerWaiting call)
    {
        return this.EnqueueCallerDelayed(call, 0);
    }

    /// <summary>
    /// Enqueue a new caller.
    /// </summary>
    /// <param name="call">A waiting call.</param>
    /// <param name="delay">The amount of time in miliseconds to delay the API call.</param>
    /// <returns>A task.</returns>
    public Task EnqueueCallerDelayed(CallerWaiting call, int delay)
    {
        if (this.parentView == null)
        {
            return Task.CompletedTask;
        }
        else
        {
            return Task.Run(async () =>
            {
                if (delay > 0)
                {
                    await Task.Delay(delay);
                }

                // If the parent was collected the target is null, yet the caller is still created;
                // the weakly held null then makes the result be dropped.
                this.parentView.TryGetTarget(out IApiCallerDone? parent);

                // Only the latest caller is kept in this field; earlier callers keep running on
                // their own.
                this.apiCaller = new(parent!, call);

                // In the demo app the all-apps call is switched to a POST; this mutates the call
                // object itself, so retries keep it.
                if ((LogicHelper.IsDemoApplication) &&
                    (call.CallKind == CallKind.AllApps))
                {
                    call.Download = false;
                }

                if (call.Download)
                {
                    this.apiCaller.Download();
                }
                else
                {
                    this.apiCaller.Upload();
                }
            });
        }
    }

    /// <summary>
    /// Resumes the waiting queue execution.
    /// </summary>
    public void Resume()
    {
        if (!this.running)
        {
            this.running = true;
        }
    }

    /// <summary>
    /// Informs the <see cref="ApiCallerQueueManager"/> that the last call has succesfully finished.
    /// </summary>
    public void LastCallSuccess()
    {
        this.retryWatingTimeCurrent = RetryWatingTimeInitial;
        this.retryCount = 0;
    }

    /// <summary>
    /// Reset the retries counters.
    /// </summary>
    public void RetryReset()
    {
        this.retryWatingTimeCurrent = RetryWatingTimeInitial;
        this.retryCount = 0;
    }

    /// <summary>
    /// Retries a call.
    /// </summary>
    /// <param name="call">A waiting call.</param>
    public void Retry(CallerWaiting call)
    {
        _ = Task.Run(async () =>
        {
            // wait before the retry
            await Task.Delay(this.retryWatingTimeCurrent);
            // Doubling happens after the wait, so the first retry waits the initial 1000 ms.
            this.retryWatingTimeCurrent = Math.Min(2 * this.retryWatingTimeCurrent, RetryWaitingTimeMax);
            // Not atomic despite volatile; concurrent retries can lose increments.
            this.retryCount++;

            // retry
            await this.EnqueueCaller(call);
        });
    }
}
