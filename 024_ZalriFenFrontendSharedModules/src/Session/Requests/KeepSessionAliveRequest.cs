/*
 * Keeps the session alive; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Session.Requests
{
    public class KeepSessionAliveRequest : RequestBase
    {
    }
}
