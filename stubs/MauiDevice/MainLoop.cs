// The console device's main (UI) thread for MAUI apps: a single-threaded dispatch loop installed as the
// thread's SynchronizationContext and behind the app's dispatcher (DispatcherProvider) and MainThread, so await
// continuations, Dispatch, MainThread.BeginInvokeOnMainThread and dispatcher timers all run on it one after
// another, in the order they were queued.
// It also knows when the app is still at work: async void methods under way (every event handler and command),
// timers that have not fired yet and HTTP requests in flight. The screen waits for those before it prints.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Maui.Dispatching;

namespace MauiDevice
{
    internal sealed class MainLoop : SynchronizationContext
    {
        // Timers slower than this do not hold the screen back until they first fire.
        static readonly TimeSpan PendingTimerLimit = TimeSpan.FromSeconds(10);

        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State, bool Activity)> queue = new Queue<(SendOrPostCallback, object, bool)>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        static int httpRequests;
        static bool watchingHttp;
        int operations, pendingTimers;
        bool runningBackground;

        internal MainLoop()
        {
            Thread = Thread.CurrentThread;
            WatchHttp();
        }

        // The thread that called Device.Init, or the one in Device.Run while it runs.
        internal Thread Thread { get; set; }

        internal TimeSpan LastActivity { get; set; }

        internal TimeSpan Now => clock.Elapsed;

        internal bool ActivityQueued
        {
            get
            {
                lock (gate)
                    return queue.Any(item => item.Activity);
            }
        }

        internal bool Busy => Volatile.Read(ref operations) > 0 || Working;

        // Timers yet to fire, HTTP requests under way or work queued for worker threads (async work that may only be waiting for the user aside).
        internal bool Working => Volatile.Read(ref pendingTimers) > 0 || Volatile.Read(ref httpRequests) > 0 || ThreadPool.PendingWorkItemCount > 0;

        // Runs after every item (the screen follows the pages shown) and gets what an item threw.
        internal Action AfterEach;
        internal Action<Exception> OnError;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(d, state, true);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            ExceptionDispatchInfo error = null;
            Post(_ =>
            {
                try
                {
                    d(state);
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                finally
                {
                    done.Set();
                }
            }, null);
            done.Wait();
            error?.Throw();
        }

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public override SynchronizationContext CreateCopy() => this;

        internal void Wake() => Enqueue(_ => { }, null, false);

        // A dispatcher timer or DispatchDelayed: the callback runs on this thread after the interval, again for
        // as long as it returns true.
        internal IDisposable StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var pending = interval <= PendingTimerLimit;
            if (pending)
                Interlocked.Increment(ref pendingTimers);
            void Settled()
            {
                if (pending)
                {
                    pending = false;
                    Interlocked.Decrement(ref pendingTimers);
                }
            }
            Timer timer = null;
            timer = new Timer(_ => Enqueue(__ =>
            {
                bool again;
                try
                {
                    again = callback();
                }
                finally
                {
                    Settled();
                }
                if (again)
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }, null, false), null, interval, Timeout.InfiniteTimeSpan);
            return new Stop(() =>
            {
                timer.Dispose();
                Enqueue(_ => Settled(), null, false);
            });
        }

        // Runs one queued item, waiting up to `wait` for one. False when nothing ran.
        internal bool RunOne(TimeSpan wait)
        {
            (SendOrPostCallback Callback, object State, bool Activity) item;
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
            runningBackground = !item.Activity;
            try
            {
                item.Callback(item.State);
                if (item.Activity)
                    LastActivity = Now;
            }
            catch (Exception e)
            {
                OnError?.Invoke(e);
            }
            finally
            {
                runningBackground = false;
            }
            try
            {
                AfterEach?.Invoke();
            }
            catch (Exception e)
            {
                OnError?.Invoke(e);
            }
            return true;
        }

        // Work queued by a timer (a clock's label, the layout it causes) is background too, so a
        // screen that keeps changing by itself still counts as idle.
        void Enqueue(SendOrPostCallback d, object state, bool activity)
        {
            if (runningBackground && Thread.CurrentThread == Thread)
                activity = false;
            lock (gate)
            {
                queue.Enqueue((d, state, activity));
                Monitor.Pulse(gate);
            }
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

    sealed class Stop : IDisposable
    {
        readonly Action stop;

        internal Stop(Action stop) => this.stop = stop;

        public void Dispose() => stop();
    }

    // The app's dispatcher (Dispatcher.GetForCurrentThread, BindableObject.Dispatcher): every thread's work goes
    // to the one main loop.
    internal sealed class DeviceDispatcher : IDispatcherProvider, IDispatcher
    {
        readonly MainLoop loop;

        internal DeviceDispatcher(MainLoop loop) => this.loop = loop;

        public IDispatcher GetForCurrentThread() => this;

        public bool IsDispatchRequired => Thread.CurrentThread != loop.Thread;

        public bool Dispatch(Action action)
        {
            loop.Post(_ => action(), null);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            loop.StartTimer(delay, () =>
            {
                action();
                return false;
            });
            return true;
        }

        public IDispatcherTimer CreateTimer() => new DeviceTimer(loop);
    }

    internal sealed class DeviceTimer : IDispatcherTimer
    {
        readonly MainLoop loop;
        IDisposable running;

        internal DeviceTimer(MainLoop loop) => this.loop = loop;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning => running != null;

        public event EventHandler Tick;

        public void Start()
        {
            if (running != null)
                return;
            IDisposable started = null;
            started = running = loop.StartTimer(Interval, () =>
            {
                if (running != started)
                    return false;
                Tick?.Invoke(this, EventArgs.Empty);
                if (!IsRepeating && running == started)
                    running = null;
                return running == started;
            });
        }

        public void Stop()
        {
            var started = running;
            running = null;
            started?.Dispose();
        }
    }
}
