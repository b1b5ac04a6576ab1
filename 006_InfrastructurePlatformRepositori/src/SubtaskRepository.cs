/*
 * Manages subtasks through the platform API. Create, delete, list by task, a general update and a
 * finish-date update each post their request with the bearer token to one subtask endpoint through
 * the inherited PostAsync.
 */
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.SubtaskRequests;
using Domain.Enums;
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    public class SubtaskRepository : Repository, ISubtaskRepository
    {
        public SubtaskRepository(HttpClient httpClient) : base(httpClient) { }

        public async Task<(APIResponseCodeType, object)> CreateAsync(CreateSubtaskRequest request, string token) =>
            await this.PostAsync(SubtaskEndpoints.Create, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> DeleteByIdAsync(DeleteSubtaskByIdRequest request, string token) =>
            await this.PostAsync(SubtaskEndpoints.DeleteById, request, token).ConfigureAwait(false);

        /// <summary>
        /// Lists the subtasks of the task given in the request. The data comes back as the
        /// wrapper's untyped object, left to the caller to convert.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> GetByTaskIdAsync(GetSubtasksByTaskIdRequest request, string token) =>
            await this.PostAsync(SubtaskEndpoints.GetByTaskId, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> UpdateAsync(UpdateSubtaskRequest request, string token) =>
            await this.PostAsync(SubtaskEndpoints.Update, request, token).ConfigureAwait(false);

        /// <summary>
        /// The finish date has its own endpoint and request type, separate from UpdateAsync above.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> UpdateFinishDateAsync(UpdateFinishDateInSubtaskRequest request, string token) =>
            await this.PostAsync(SubtaskEndpoints.UpdateFinishDate, request, token).ConfigureAwait(false);
    }
}
