// Stand-in for the Microsoft.AppCenter.Crashes package (App Center crash reporting), written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Each handled error is written to standard error with its properties, where the app's log can be read;
    /// nothing is sent anywhere.
    /// </summary>
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var props = properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
            Console.Error.WriteLine("[crashes] " + exception + props);
        }
    }
}
