/*
 * Awaits a WaitHandle without blocking a thread. It registers a one-shot thread-pool wait that
 * completes a TaskCompletionSource. The task yields true when the handle is signalled and false on
 * timeout, and it is cancelled when the token fires. The TimeSpan and no-timeout overloads convert
 * their argument and forward to the millisecond version.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MobileApp.Helpers
{
    public static class WaitHandleExtensions
    {
        public static async Task<bool> WaitOneAsync(this WaitHandle handle, int millisecondsTimeout,
            CancellationToken cancellationToken)
        {
            RegisteredWaitHandle registeredHandle = null;
            CancellationTokenRegistration tokenRegistration = default;
            try
            {
                var taskCompletionSource = new TaskCompletionSource<bool>();
                // TrySetResult and TrySetCanceled let the wait callback and the cancellation
                // callback race; whichever runs first decides the outcome, and the other is
                // ignored.
                registeredHandle = ThreadPool.RegisterWaitForSingleObject(
                    handle,
                    (state, timedOut) => ((TaskCompletionSource<bool>) state).TrySetResult(!timedOut),
                    taskCompletionSource,
                    millisecondsTimeout,
                    true);
                tokenRegistration =
                    cancellationToken.Register(
                        state => ((TaskCompletionSource<bool>) state).TrySetCanceled(),
                        taskCompletionSource);
                return await taskCompletionSource.Task;
            }
            finally
            {
                // Both registrations are released in finally, whether the wait was signalled,
                // timed out or was cancelled.
                registeredHandle?.Unregister(null);
                tokenRegistration.Dispose();
            }
        }

        public static Task<bool> WaitOneAsync(this WaitHandle handle, TimeSpan timeout,
            CancellationToken cancellationToken)
        {
            // The milliseconds are cast to int; for example, 1.5 s becomes 1500, and any fraction
            // is truncated.
            return WaitOneAsync(handle, (int) timeout.TotalMilliseconds, cancellationToken);
        }

        public static Task<bool> WaitOneAsync(this WaitHandle handle, CancellationToken cancellationToken)
        {
            // Timeout.Infinite (-1) means wait with no timeout, until signalled or cancelled.
            return WaitOneAsync(handle, Timeout.Infinite, cancellationToken);
        }
    }
}
