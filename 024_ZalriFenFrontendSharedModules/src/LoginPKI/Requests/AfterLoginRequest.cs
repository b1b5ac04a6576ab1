/*
 * Request sent after login; its only field is obsolete, so any use of it is flagged.
 */
using System;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Requests
{
    public class AfterLoginRequest : RequestBase
    {
        [Obsolete("Property will be removed in a future version - no longer needed")]
        public bool AppSupportsScaSigning { get; set; }
    }
}
