/*
 * Logout request with one flag marking a forced logout.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Logout.Requests
{
    public class LogoutRequest : RequestBase
    {
        public bool IsForcedLogout { get; set; }
    }
}
