/*
 * Answer to an error report that carries only the general result code.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Error.Responses
{
    public class HandleErrorResponse : ResponseBase<GeneralResultCode>
    {
    }
}
