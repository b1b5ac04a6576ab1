/*
 * Declares asynchronous contact lookups for Selvezo URLs, all offices, and the offices of a user
 * account. Each takes one request object and returns a Task of its response.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Contact.Requests;
using ZalriFen.Frontend.Shared.Modules.Contact.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Contact.Interfaces
{
    public interface IContactController : IController
    {
        Task<GetSelvezoUrlsResponse> GetSelvezoUrls(GetSelvezoUrlsRequest request);
        Task<GetAllOfficesResponse> GetAllOffices(GetAllOfficesRequest request);
        Task<GetOfficesUserAccountResponse> GetOfficesUserAccount(GetOfficesUserAccountRequest request);
    }
}
