// Stand-in for the Microsoft.AppCenter.Analytics package (App Center analytics), written from its callers.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// Each event is written to the trace log with its properties; nothing is sent anywhere.
    /// </summary>
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var props = properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
            Trace.WriteLine("Analytics event: " + name + props);
        }
    }
}
