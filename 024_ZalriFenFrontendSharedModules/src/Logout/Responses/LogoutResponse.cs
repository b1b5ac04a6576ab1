/*
 * Logout response; it returns only the base GeneralResultCode result.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Logout.Responses
{
    public class LogoutResponse : ResponseBase<GeneralResultCode>
    {
    }
}
