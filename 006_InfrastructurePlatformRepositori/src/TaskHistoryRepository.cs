/*
 * Fetches task history: its single method posts the request with the bearer token to the
 * task-history endpoint via PostAsync and returns the (response code, data) pair.
 */
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.TaskHistoryRequests;
using Domain.Enums;
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    public class TaskHistoryRepository : Repository, ITaskHistoryRepository
    {
        public TaskHistoryRepository(HttpClient httpClient) : base(httpClient) { }

        public async Task<(APIResponseCodeType, object)> GetByTaskIdAsync(GetTaskHistoriesByTaskIdRequest request, string token) =>
            await this.PostAsync(TaskHistoryEndpoints.GetByTaskId, request, token).ConfigureAwait(false);
    }
}
