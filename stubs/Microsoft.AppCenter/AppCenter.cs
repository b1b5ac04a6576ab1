// Stand-in for the Microsoft.AppCenter package (App Center SDK core), written from its callers.
using System;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// Start writes the app secret and the services named to the trace log; nothing is sent anywhere.
    /// </summary>
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Trace.WriteLine($"AppCenter started ({appSecret}): {string.Join(", ", (services ?? new Type[0]).Select(s => s.Name))}");
        }
    }
}
