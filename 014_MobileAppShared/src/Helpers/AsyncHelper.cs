/*
 * Thread-switching helpers for UI code. RunAtUI marshals an action to the main thread, or runs it
 * inline when already there. RunInBackground queues an action on the thread pool. The FetchData
 * overloads chain these steps: an optional UI step first, then a background fetch, then a UI
 * callback that receives the result. The API overloads fetch through the shared client from
 * CommonHelper, while the delegate overloads run the supplied function. The Assert methods only
 * log a warning through LogHelper and never stop execution.
 */
using MobileApp.Shared.Common.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MobileApp.Shared.Helpers
{
    public static class AsyncHelper
    {
        /// <summary>
        /// A separate factory with TaskScheduler.Default makes StartNew use the thread pool
        /// whatever scheduler the calling code is running under.
        /// </summary>
        private static readonly TaskFactory _taskFactory = new TaskFactory(CancellationToken.None,
                                             TaskCreationOptions.None,
                                             TaskContinuationOptions.None,
                                             TaskScheduler.Default);

        public static void RunAtUI(Action action)
        {
            // On the main thread the action runs synchronously before RunAtUI returns; from any
            // other thread it is only queued.
            if (!Xamarin.Essentials.MainThread.IsMainThread)
            {
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(action);
            }
            else
            {
                action.Invoke();
            }
        }

        public static void RunInBackground(Action action)
        {
            // The task is not returned, so callers cannot await it or observe its exceptions.
            _taskFactory.StartNew(action);
        }


        public static void AssertIsOnBackgroundThread(string process = null)
        {
            // IsBackground serves as the test for being off the UI thread; on a mismatch it only
            // logs a warning, with process as context.
            if (!Thread.CurrentThread.IsBackground)
            {
                LogHelper.Logger?.Warn("This process should be running on a background thread", process);
            }
        }

        public static void AssertIsOnUIThread(string process)
        {
            if (Thread.CurrentThread.IsBackground)
            {
                LogHelper.Logger?.Warn("This process should be running on a UI thread", process);
            }
        }

        public static void FetchData<TApiResponse>(
                                                                    Action beforeDataFetchMethod,
                                                                    string apiEndpointUrl,
                                                                    Action<TApiResponse> onDataFetchedCallbackMethod,
                                                                    int dataCachePeriodMins = 0)
                                                                    where TApiResponse : class
        {
            // ************************************
            // Update the UI
            // ************************************
            if (beforeDataFetchMethod != null)
            {
                // From a background thread this is only queued, so it may not have run yet when
                // the background fetch starts.
                RunAtUI(() => beforeDataFetchMethod());
            }

            // ************************************
            // Go to a background thread
            // ************************************
            RunInBackground(async () =>
            {
                // Go and fetch!
                var client = CommonHelper.GetApiClient();
                // The lambda is async but is passed as an Action, so the StartNew task ends at
                // this first await; the callback below runs on whichever thread the awaited call
                // resumes on.
                var apiResponse = await client.Get<TApiResponse>(apiEndpointUrl);

                // Return to the UI thread
                RunAtUI(() => onDataFetchedCallbackMethod(apiResponse));
            });
        }

        public static void FetchData<TApiResponse>(
                                                        string apiEndpointUrl,
                                                        Action<TApiResponse> onDataFetchedCallbackMethod,
                                                        int dataCachePeriodMins = 0)
                                                        where TApiResponse : class
        {
            // Same flow as above, with no UI step before the fetch.
            FetchData(null, apiEndpointUrl, onDataFetchedCallbackMethod, dataCachePeriodMins);
        }



        /// <summary>
        /// Calls an action and awaits the result.
        /// </summary>
        public static void FetchData<T>(Func<T> dataFetchMethod, Action<T> dataFetchCompleteMethod)
        {
            // No thread checks and no pre-fetch UI step: the function runs on the pool and its
            // result goes to the UI callback.
            RunInBackground(() =>
            {
                var response = dataFetchMethod();
                RunAtUI(() => dataFetchCompleteMethod(response));
            });
        }

        /// <summary>
        /// Updates the UI, calls another method to perform the data fetch and updates the UI upon completion.
        /// </summary>
        public static void FetchData<T>(Action beforeFetchUpdateUIMethod, Func<T> dataFetchBackgroundMethod, Action<T> dataFetchCompleteUIMethod)
        {
            // ************************************
            // Check our thread
            // ************************************
            var threadCheckMethodName = nameof(FetchData) + typeof(T);
            // The label joins the method name and T's full name, e.g. "FetchDataSystem.String", so
            // logged warnings show which fetch was involved.
            AssertIsOnUIThread(threadCheckMethodName);

            // ************************************
            // Update the UI
            // ************************************
            beforeFetchUpdateUIMethod();

            // ************************************
            // Go to a background thread
            // ************************************
            RunInBackground(() =>
            {
                // ************************************
                // Check our thread
                // ************************************
                AssertIsOnBackgroundThread(threadCheckMethodName);

                // Go and fetch!
                var response = dataFetchBackgroundMethod();

                // Return to the UI thread
                RunAtUI(() =>
                {
                    // ************************************
                    // Check our thread
                    // ************************************
                    AssertIsOnUIThread(threadCheckMethodName);

                    // The pre-fetch UI step ran synchronously before the background work was
                    // queued, so it has always finished by the time this runs.
                    dataFetchCompleteUIMethod(response);
                });
            });
        }
    }
}
