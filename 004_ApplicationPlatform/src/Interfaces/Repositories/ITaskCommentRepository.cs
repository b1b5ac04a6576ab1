namespace Application.Platform.Interfaces.Repositories;

using Application.Shared.TaskCommentRequests;
using Domain.Enums;

/// <summary>
/// Represents the interface for the repository of the task's comments.
/// </summary>
public interface ITaskCommentRepository
{
    /// <summary>
    /// Represents the method for creating the task's comments asynchronously.
    /// </summary>
    /// <param name="request">The request to create the task's comments.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to create the task's comments.</returns>
    Task<(APIResponseCodeType, object)> CreateAsync(CreateTaskCommentRequest request, string token);

    /// <summary>
    /// Represents the method for deleting the task's comments by id asynchronously.
    /// </summary>
    /// <param name="request">The request to delete the task's comments by id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The information that pass to delete the task's comments by id.</returns>
    Task<(APIResponseCodeType, object)> DeleteByIdAsync(DeleteTaskCommentByIdRequest request, string token);

    /// <summary>
    /// Represents the method for getting all the task's comments by task id asynchronously.
    /// </summary>
    /// <param name="request">The request to get all the task's comments by task id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The information that pass to get all the task's comments by task id.</returns>
    Task<(APIResponseCodeType, object)> GetByTaskIdAsync(GetTaskCommentsByTaskIdRequest request, string token);
}
