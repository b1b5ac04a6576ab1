/*
 * Creates, reads, updates and deletes recurrence-to-task records through the platform API. Every
 * method posts its request with the token to a recurrence endpoint via PostAsync.
 */
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.RecurrenceToTaskRequests;
using Domain.Enums;
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    public class RecurrenceToTaskRepository : Repository, IRecurrenceToTaskRepository
    {
        public RecurrenceToTaskRepository(HttpClient httpClient) : base(httpClient) { }

        public async Task<(APIResponseCodeType, object)> CreateAsync(CreateRecurrenceToTaskRequest request, string token) =>
            await this.PostAsync(RecurrenceToTaskEndpoints.Create, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> DeleteByIdAsync(DeleteRecurrenceToTaskByIdRequest request, string token) =>
            await this.PostAsync(RecurrenceToTaskEndpoints.DeleteById, request, token).ConfigureAwait(false);

        /// <summary>
        /// Even the lookup by id is a POST with the request in the body. Note that the method name
        /// differs from its endpoint constant, GetById.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> GetRecurrenceToTaskByIdAsync(GetRecurrenceToTaskByIdRequest request, string token) =>
            await this.PostAsync(RecurrenceToTaskEndpoints.GetById, request, token).ConfigureAwait(false);

        /// <summary>
        /// A failed send, a 404 or an unreadable body each yields a code with null data, so callers
        /// must check the code before using Data.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> UpdateAsync(UpdateRecurrenceToTaskRequest request, string token) =>
            await this.PostAsync(RecurrenceToTaskEndpoints.Update, request, token).ConfigureAwait(false);
    }
}
