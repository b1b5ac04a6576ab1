/*
 * Contract for contact operations against the API. Every method takes the caller's token and
 * returns a task of an APIResponseCodeType paired with an untyped object payload. Methods that act
 * on one contact also take a request object, while the three queries take only the token,
 * including the two ByStatus ones, which have no status argument.
 */
using Contact = Application.Shared.ContactRequests;
using System.Threading.Tasks;
using Domain.Enums;

namespace Application.Platform.Interfaces.Repositories
{
    public interface IContactRepository
    {
        Task<(APIResponseCodeType, object)> AcceptContactInvitationByIdAsync(Contact.AcceptContactInvitationByIdRequest request, string token);

        Task<(APIResponseCodeType, object)> CreateAsync(Contact.CreateContactRequest request, string token);

        Task<(APIResponseCodeType, object)> DeleteByIdAsync(Contact.DeleteContactByIdRequest request, string token);

        Task<(APIResponseCodeType, object)> GetPersonalContactsAsync(string token);

        Task<(APIResponseCodeType, object)> GetReceivedContactInvitationsByStatusAsync(string token);

        Task<(APIResponseCodeType, object)> GetSentContactInvitationsByStatusAsync(string token);
    }
}
