/*
 * Creates, deletes and lists task comments by posting each request with the caller's token to a
 * task-comment endpoint via PostAsync, returning its (response code, data) pair.
 */
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.TaskCommentRequests;
using Domain.Enums;
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    public class TaskCommentRepository : Repository, ITaskCommentRepository
    {
        public TaskCommentRepository(HttpClient httpClient) : base(httpClient) { }

        public async Task<(APIResponseCodeType, object)> CreateAsync(CreateTaskCommentRequest request, string token) =>
            await this.PostAsync(TaskCommentEndpoints.Create, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> DeleteByIdAsync(DeleteTaskCommentByIdRequest request, string token) =>
             await this.PostAsync(TaskCommentEndpoints.DeleteById, request, token).ConfigureAwait(false);

        /// <summary>
        /// Data is an untyped object taken from the response wrapper. It is null whenever the code
        /// comes from a failed send, a 404 or an unreadable body.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> GetByTaskIdAsync(GetTaskCommentsByTaskIdRequest request, string token) =>
           await this.PostAsync(TaskCommentEndpoints.GetByTaskId, request, token).ConfigureAwait(false);
    }
}
