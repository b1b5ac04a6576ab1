using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace MobileApp.Droid.Camera
{
    /// <summary>
    /// Runtime permission requests that wait for the user's answer: MainActivity hands every permission
    /// result to OnRequestPermissionsResult, which completes the request with that code.
    /// </summary>
    public static class PermissionsHandler
    {
        private static readonly Dictionary<int, TaskCompletionSource<bool>> PendingRequests = new Dictionary<int, TaskCompletionSource<bool>>();
        private static int nextRequestCode = 0x5100;

        /// <summary>
        /// True when every permission is granted, at once when they already are.
        /// </summary>
        public static Task<bool> RequestAsync(Activity activity, params string[] permissions)
        {
            if (permissions.All(p => ContextCompat.CheckSelfPermission(activity, p) == Permission.Granted))
            {
                return Task.FromResult(true);
            }

            var request = new TaskCompletionSource<bool>();
            int requestCode;
            lock (PendingRequests)
            {
                requestCode = nextRequestCode++;
                PendingRequests[requestCode] = request;
            }

            ActivityCompat.RequestPermissions(activity, permissions, requestCode);
            return request.Task;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            TaskCompletionSource<bool> request;
            lock (PendingRequests)
            {
                if (!PendingRequests.Remove(requestCode, out request))
                {
                    return;
                }
            }

            // An empty result means the request was interrupted, which counts as refused.
            request.TrySetResult(grantResults.Length > 0 && grantResults.All(g => g == Permission.Granted));
        }
    }
}
