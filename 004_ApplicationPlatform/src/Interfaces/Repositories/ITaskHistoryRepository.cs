namespace Application.Platform.Interfaces.Repositories;

using Application.Shared.TaskHistoryRequests;
using Domain.Enums;

/// <summary>
/// Represents the interface for the repository of the task's histories.
/// </summary>
public interface ITaskHistoryRepository
{
    /// <summary>
    /// Represents the method for getting all the task's histories by task id asynchronously.
    /// </summary>
    /// <param name="request">The request to get all the task's histories by task id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The information that pass to get all the task's histories by task id.</returns>
    Task<(APIResponseCodeType, object)> GetByTaskIdAsync(GetTaskHistoriesByTaskIdRequest request, string token);
}
