// Stand-in for the Microsoft.AppCenter package (App Center SDK core), written from its callers.
using System;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// Start records the app secret and the services named, and writes them to the trace log;
    /// nothing is sent anywhere.
    /// </summary>
    public static class AppCenter
    {
        static string appSecret;
        static Type[] services = new Type[0];

        public static void Start(string appSecret, params Type[] services)
        {
            AppCenter.appSecret = appSecret;
            AppCenter.services = services ?? new Type[0];
            Trace.WriteLine($"AppCenter started ({AppCenter.appSecret}): {string.Join(", ", AppCenter.services.Select(s => s.Name))}");
        }
    }
}
