/*
 * Login configuration request describing the app: its version, platform, background hash and a
 * registration support flag.
 */
using System.Collections.Generic;
using QuaroNo.Mobile;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Requests
{
    public class LoginConfigRequest : RequestBase
    {
        /// <summary>
        /// A public field, not a property, and null until assigned.
        /// </summary>
        public List<string> UsedStartUpMessageIds;
        public string CurrentLoginBackgroundHash { get; set; }
        public string AppVersion { get; set; }
        public PlatformType PlatformType { get; set; }
        public bool IsItsmeRegistrationSupported { get; set; }
    }
}
