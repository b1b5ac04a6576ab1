// The console device's main (UI) thread: a single-threaded dispatch loop installed as the thread's
// SynchronizationContext, so await continuations, Device.BeginInvokeOnMainThread, timers and the animation
// ticker all run on it one after another, in the order they were queued.
// It also knows when the app is still at work: async void methods under way (every event handler and command),
// timers that have not fired yet and HTTP requests in flight. The screen waits for those before it prints.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Xamarin.Forms.Internals;

namespace FormsDevice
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
        DeviceTicker ticker;
        TimeSpan nextTick;

        internal MainLoop()
        {
            Thread = Thread.CurrentThread;
            AppWork.Value = this;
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

        // Work the app queued for worker threads (Task.Run) and no thread has started yet counts too, and so does
        // what a worker thread runs of it (a thread other than this one in a context marked AppWork).
        internal bool Busy => Volatile.Read(ref operations) > 0 || Volatile.Read(ref pendingTimers) > 0 || Volatile.Read(ref httpRequests) > 0 || ThreadPool.PendingWorkItemCount > 0
            || Volatile.Read(ref workers) > (runningAppWork ? 1 : 0);

        // Marks the main thread's execution context, which flows into the work it starts (Task.Run, the awaits in
        // it, timers, threads); a thread that enters such a context counts as a worker until it leaves it.
        internal static readonly AsyncLocal<MainLoop> AppWork = new AsyncLocal<MainLoop>(change =>
        {
            if (change.ThreadContextChanged && (change.CurrentValue != null) != runningAppWork)
                Interlocked.Add(ref workers, (runningAppWork = !runningAppWork) ? 1 : -1);
        });
        [ThreadStatic] static bool runningAppWork;
        static int workers;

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

        // Device.StartTimer: the callback runs on this thread every interval until it returns false.
        internal void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var pending = interval <= PendingTimerLimit;
            if (pending)
                Interlocked.Increment(ref pendingTimers);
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
                    if (pending)
                    {
                        pending = false;
                        Interlocked.Decrement(ref pendingTimers);
                    }
                }
                if (again)
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }, null, false), null, interval, Timeout.InfiniteTimeSpan);
        }

        internal void SetTicker(DeviceTicker value, bool enabled)
        {
            lock (gate)
            {
                ticker = enabled ? value : null;
                nextTick = Now;
                Monitor.Pulse(gate);
            }
        }

        // Runs one queued item, or one tick of the animation ticker when one is due, waiting up to `wait`
        // for either. False when nothing ran.
        internal bool RunOne(TimeSpan wait)
        {
            (SendOrPostCallback Callback, object State, bool Activity) item = default;
            DeviceTicker tick = null;
            lock (gate)
            {
                var until = Now + wait;
                while (queue.Count == 0)
                {
                    if (ticker != null && Now >= nextTick)
                        break;
                    var left = until - Now;
                    if (ticker != null && nextTick - Now < left)
                        left = nextTick - Now;
                    if (left <= TimeSpan.Zero)
                        return false;
                    Monitor.Wait(gate, left);
                }
                if (queue.Count > 0)
                    item = queue.Dequeue();
                else
                {
                    tick = ticker;
                    nextTick = Now + TimeSpan.FromMilliseconds(16);
                }
            }
            runningBackground = tick != null || !item.Activity;
            try
            {
                if (tick != null)
                    tick.Tick();
                else
                {
                    item.Callback(item.State);
                    if (item.Activity)
                        LastActivity = Now;
                }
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

        // Work queued by a timer or the ticker (a clock's label, the layout it causes) is background too, so a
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

    // Xamarin.Forms animations run on this ticker: a signal every 16 ms on the main thread while any runs.
    internal sealed class DeviceTicker : Ticker
    {
        readonly MainLoop loop;

        internal DeviceTicker(MainLoop loop) => this.loop = loop;

        internal void Tick() => SendSignals();

        protected override void EnableTimer() => loop.SetTicker(this, true);

        protected override void DisableTimer() => loop.SetTicker(this, false);
    }
}
