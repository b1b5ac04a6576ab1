// Stand-in for the Microsoft.AppCenter.Crashes package (App Center crash reporting), written from its callers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Each handled error is written to the trace log with its properties; nothing is sent anywhere.
    /// </summary>
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var props = properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
            Trace.WriteLine("Crashes error: " + exception + props);
        }
    }
}
