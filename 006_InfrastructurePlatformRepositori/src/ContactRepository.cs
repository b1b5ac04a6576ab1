/*
 * Sends contact operations to the platform API. Each method posts its request object and the
 * caller's bearer token to one contact endpoint through the inherited PostAsync, then returns that
 * call's (response code, data) pair unchanged. Methods that take no request post a null body, so
 * the reads also go out as POST.
 */
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.ContactRequests;
using Domain.Enums;
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    public class ContactRepository : Repository, IContactRepository
    {
        /// <summary>
        /// The HttpClient comes from the typed-client registration and is kept by the base class.
        /// This class holds no state of its own.
        /// </summary>
        public ContactRepository(HttpClient httpClient) : base(httpClient) { }

        public async Task<(APIResponseCodeType, object)> AcceptContactInvitationByIdAsync(AcceptContactInvitationByIdRequest request, string token) =>
          await this.PostAsync(ContactEndpoints.AcceptContactInvitationById, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> CreateAsync(CreateContactRequest request, string token) =>
            await this.PostAsync(ContactEndpoints.Create, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> DeleteByIdAsync(DeleteContactByIdRequest request, string token) =>
           await this.PostAsync(ContactEndpoints.DeleteById, request, token).ConfigureAwait(false);

        /// <summary>
        /// The three reads pass null content, so what they return depends only on the endpoint and
        /// the token.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> GetPersonalContactsAsync(string token) =>
            await this.PostAsync(ContactEndpoints.GetPersonalContacts, null, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> GetReceivedContactInvitationsByStatusAsync(string token) =>
            await this.PostAsync(ContactEndpoints.GetReceivedContactInvitationsByStatus, null, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> GetSentContactInvitationsByStatusAsync(string token) =>
            await this.PostAsync(ContactEndpoints.GetSentContactInvitationsByStatus, null, token).ConfigureAwait(false);
    }
}
