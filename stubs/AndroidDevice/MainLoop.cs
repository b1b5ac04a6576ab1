// The Android device's main (UI) thread: a single-threaded queue installed as the thread's SynchronizationContext
// and as Android's main looper, so await continuations, RunOnUiThread from other threads, Handler posts and the
// activity manager's lifecycle calls run on it one after another.
// It also knows when the app is still at work: async void methods under way (event handlers, OnCreate …),
// Handler posts whose delay has not run out, and HTTP requests in flight.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace AndroidDevice
{
    internal sealed class MainLoop : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        static int httpRequests;
        static bool watchingHttp;
        int operations;

        internal MainLoop()
        {
            Thread = Thread.CurrentThread;
            WatchHttp();
        }

        // The thread that called Device.Init, or the one in Device.Run while it runs.
        internal Thread Thread { get; set; }

        internal TimeSpan LastActivity { get; set; }

        internal TimeSpan Now => clock.Elapsed;

        internal bool Queued
        {
            get
            {
                lock (gate)
                    return queue.Count > 0;
            }
        }

        internal bool Busy => Volatile.Read(ref operations) > 0 || Volatile.Read(ref httpRequests) > 0;

        internal Action<Exception> OnError;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue((d, state));
                Monitor.Pulse(gate);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            Post(_ =>
            {
                try
                {
                    d(state);
                }
                finally
                {
                    done.Set();
                }
            }, null);
            done.Wait();
        }

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public override SynchronizationContext CreateCopy() => this;

        internal void Wake() => Post(_ => { }, null);

        // Runs one queued item, waiting up to `wait` for one. False when nothing ran.
        internal bool RunOne(TimeSpan wait)
        {
            (SendOrPostCallback Callback, object State) item;
            lock (gate)
            {
                var until = Now + wait;
                while (queue.Count == 0)
                {
                    var left = until - Now;
                    if (left <= TimeSpan.Zero)
                        return false;
                    Monitor.Wait(gate, left);
                }
                item = queue.Dequeue();
            }
            try
            {
                item.Callback(item.State);
            }
            catch (Exception e)
            {
                OnError?.Invoke(e);
            }
            LastActivity = Now;
            return true;
        }

        // Counts the HttpClient requests under way through the runtime's diagnostic events (once per process).
        static void WatchHttp()
        {
            if (watchingHttp)
                return;
            watchingHttp = true;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name != "HttpHandlerDiagnosticListener")
                    return;
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                        Interlocked.Increment(ref httpRequests);
                    else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    {
                        Interlocked.Decrement(ref httpRequests);
                        var loop = Device.Loop;
                        if (loop != null)
                        {
                            // The response is still being read and handed on: that counts as the app at work.
                            loop.LastActivity = loop.Now;
                            loop.Wake();
                        }
                    }
                }), (name, _, __) => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
            }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;

            internal Observer(Action<T> next) => this.next = next;

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnNext(T value) => next(value);
        }
    }
}
