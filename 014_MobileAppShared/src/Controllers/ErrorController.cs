/*
 * Forwards application error reports through the base class's PostAsync, using a lambda that
 * selects HandleAppError on the error controller interface, and returns its task without awaiting
 * it.
 */
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Error.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Error.Requests;
using ZalriFen.Frontend.Shared.Modules.Error.Responses;

namespace MobileApp.Shared.Controllers;

internal class ErrorController : ClientControllerBase<IErrorController>, IErrorController
{
    public ErrorController(IWebApiClient webApiClient) : base(webApiClient)
    {
    }

    public  Task<HandleErrorResponse> HandleAppError(HandleErrorRequest request)
    {
                return PostAsync<HandleErrorRequest, HandleErrorResponse>(x => x.HandleAppError, request);
    }
}
