/*
 * Carries a client-side error report: collected app log lines, the error message and stack trace,
 * app and device info, and whether the exception went unhandled.
 */
using System.Collections.Generic;
using QuaroNo.Mobile.Update;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Error.Requests
{
    public class HandleErrorRequest : RequestBase
    {
        public List<string> AppLogging { get; set; }

        public string ErrorMessage { get; set; }

        public string StackTrace { get; set; }

        public AppInfo AppInfo { get; set; }

        public DeviceInfo DeviceInfo { get; set; }

        public bool IsUnhandledException { get; set; }
    }
}
