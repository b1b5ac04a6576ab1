/*
 * Answers the session-alive check with a general result code and whether the session is alive.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Session.Responses
{
    public class CheckSessionAliveResponse : ResponseBase<GeneralResultCode>
    {
        public bool IsSessionAlive { get; set; }
    }
}
