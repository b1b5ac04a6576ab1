/*
 * Asks whether the current session is still alive; it sends only base-class fields.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;

namespace ZalriFen.Frontend.Shared.Modules.Session.Requests
{
    public class CheckSessionAliveRequest : RequestBase
    {
    }
}
