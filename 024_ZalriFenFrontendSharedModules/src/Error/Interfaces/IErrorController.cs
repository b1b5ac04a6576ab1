/*
 * Declares one asynchronous call, HandleAppError, which takes a HandleErrorRequest and returns a
 * Task of HandleErrorResponse.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Error.Requests;
using ZalriFen.Frontend.Shared.Modules.Error.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Error.Interfaces
{
    public interface IErrorController : IController
    {
        Task<HandleErrorResponse> HandleAppError(HandleErrorRequest request);
    }
}
