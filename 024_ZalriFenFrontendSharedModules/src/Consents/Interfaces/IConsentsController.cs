/*
 * Declares one asynchronous call that fetches bank account consents from a request object and
 * returns a Task of its response.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Consents.Requests;
using ZalriFen.Frontend.Shared.Modules.Consents.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Consents.Interfaces
{
    public interface IConsentsController : IController
    {
        Task<GetConsentsBankAccountResponse> GetConsentsBankAccount(GetConsentsBankAccountRequest request);
    }
}
