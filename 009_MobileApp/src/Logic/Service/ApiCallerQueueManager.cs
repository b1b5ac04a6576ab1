/*
 * Runs API calls for a view off the calling thread and retries failed ones with a growing delay.
 * EnqueueCaller and EnqueueCallerDelayed start a task that builds a fresh ApiCaller for the weakly
 * held view and runs its Download or Upload. Retry waits the current backoff, doubles it up to the
 * cap, counts the attempt and re-enqueues the same call. LastCallSuccess and RetryReset put the
 * backoff and counter back to their start values, and after Stop any further enqueue returns at
 * once without running.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Common.Enums;
using Newtonsoft.Json;

namespace MobileApp.Logic.Service
{
    /// <summary>
    /// API call called to retry the API call
    /// </summary>
    public delegate Task APICallDelegate(CallerWaiting call);

    public class ApiCallerQueueManager
    {
        /// <summary>
        /// Current real api call
        /// </summary>
        private ApiCaller apiCaller;

        /// <summary>
        /// Held weakly so the queue does not keep the view alive; Stop sets it to null, which is
        /// what makes later enqueues return a completed task immediately.
        /// </summary>
        private WeakReference<IApiCallerDone> parentView;

        /// <summary>
        /// Current retry count
        /// </summary>
        volatile int retryCount;
        public int RetryCount { get { return retryCount; } }

        /// <summary>
        /// Retry watiting time current
        /// </summary>
        const int RetryWatingTimeInitial = 500;
        const int RetryWaitingTimeMax = 5000;
        /// <summary>
        /// Backoff used by the next Retry, which moves through 500, 1000, 2000 and 4000 ms and then
        /// stays at 5000 ms.
        /// </summary>
        volatile int retryWatingTimeCurrent = RetryWatingTimeInitial;

        /// <summary>
        /// Is service running
        /// </summary>
        volatile bool running;

        const int SleepDelayWaitIdle = 1000;
        const int SleepDelayWaitAction = 200;

        public ApiCallerQueueManager(IApiCallerDone parentView)
        {
            this.parentView = new WeakReference<IApiCallerDone>(parentView);
        }

        public void Stop()
        {
            this.parentView = null;
            this.running = false;
        }

        /// <summary>
        /// Enqueue the call
        /// </summary>
        public Task EnqueueCaller(CallerWaiting call)
        {
            return EnqueueCallerDelayed(call, 0);
        }

        /// <summary>
        /// Enqueue the call
        /// </summary>
        public Task EnqueueCallerDelayed(CallerWaiting call, int delay)
        {
            if (parentView == null)
                return Task.CompletedTask;

            return Task.Run(async () => 
            {
                if (delay > 0)
                    await Task.Delay(delay);

                IApiCallerDone view;
                // If the view has already been collected, TryGetTarget leaves view null and the
                // ApiCaller is still built with that null view.
                parentView.TryGetTarget(out view);
                // Each enqueued call replaces this field, so it only refers to the most recently
                // started call.
                apiCaller = new ApiCaller(view, call);
                // Handle demo mode
                if(LogicHelper.IsDemoApplication && call.CallKind == CallKind.AllApps)
                {
                    // Never download the list of application on demo
                    call.Download = false;
                }
                if (call.Download)
                    apiCaller.Download();
                else
                    apiCaller.Upload();
            });
        }

        public void Resume()
        {
            if (!running)
                running = true;
        }

        /// <summary>
        /// The last call succeeded
        /// </summary>
        public void LastCallSuccess()
        {
            retryWatingTimeCurrent = RetryWatingTimeInitial;
            retryCount = 0;
        }

        public void RetryReset()
        {
            retryWatingTimeCurrent = RetryWatingTimeInitial;
            retryCount = 0;
        }

        public void Retry(CallerWaiting call)
        {
            Task.Run(async () => 
            {
                await Task.Delay(retryWatingTimeCurrent);
                // The delay is doubled only after the wait, so the first retry waits 500 ms; on
                // the fourth retry min(8000, 5000) pins it at 5000 ms.
                retryWatingTimeCurrent = Math.Min(2 * retryWatingTimeCurrent, RetryWaitingTimeMax);
                retryCount++;
                await EnqueueCaller(call);
            });
        }
    }
}
