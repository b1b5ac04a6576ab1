/*
 * Answers a keep-alive request with only the general result code.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Session.Responses
{
    public class KeepSessionAliveResponse : ResponseBase<GeneralResultCode>
    {
    }
}
