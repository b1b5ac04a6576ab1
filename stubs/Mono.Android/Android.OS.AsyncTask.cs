// Stand-in for Mono.Android's AsyncTask: the work runs on the thread pool and OnPostExecute on the caller's
// synchronization context (the UI thread that started it), as on a device.
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
    {
        volatile bool cancelled;

        public bool IsCancelled => cancelled;

        protected abstract TResult RunInBackground(params TParams[] @params);

        protected virtual void OnPreExecute() { }

        protected virtual void OnPostExecute(TResult result) { }

        public bool Cancel(bool mayInterruptIfRunning) { cancelled = true; return true; }

        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            OnPreExecute();
            var context = SynchronizationContext.Current;
            Task.Run(() => RunInBackground(@params)).ContinueWith(t =>
            {
                var result = t.IsFaulted ? default : t.Result;
                if (context != null) context.Post(_ => OnPostExecute(result), null);
                else OnPostExecute(result);
            });
            return this;
        }
    }
}
