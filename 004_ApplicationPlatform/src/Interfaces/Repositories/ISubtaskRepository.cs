namespace Application.Platform.Interfaces.Repositories;

using Application.Shared.SubtaskRequests;
using Domain.Enums;

/// <summary>
/// Represents the interface for the repository of the subtasks.
/// </summary>
public interface ISubtaskRepository
{
    /// <summary>
    /// Represents the method for creating the subtasks asynchronously.
    /// </summary>
    /// <param name="request">The request to create the subtasks.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to create the subtasks.</returns>
    Task<(APIResponseCodeType, object)> CreateAsync(CreateSubtaskRequest request, string token);

    /// <summary>
    /// Represents the method for deleting the subtasks by id asynchronously.
    /// </summary>
    /// <param name="request">The request to delete the subtasks by id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to delete the subtasks by id.</returns>
    Task<(APIResponseCodeType, object)> DeleteByIdAsync(DeleteSubtaskByIdRequest request, string token);

    /// <summary>
    /// Represents the method for getting all the subtasks by task id asynchronously.
    /// </summary>
    /// <param name="request">The request to get all the subtasks by task id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to get all the subtasks by task id.</returns>
    Task<(APIResponseCodeType, object)> GetByTaskIdAsync(GetSubtasksByTaskIdRequest request, string token);

    /// <summary>
    /// Represents the method for updating the subtasks asynchronously.
    /// </summary>
    /// <param name="request">The request to update the subtasks.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to update the subtasks.</returns>
    Task<(APIResponseCodeType, object)> UpdateAsync(UpdateSubtaskRequest request, string token);

    /// <summary>
    /// Represents the method for updating the finish date of the subtasks asynchronously.
    /// </summary>
    /// <param name="request">The request to update the finish date of the subtasks.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to update the finish date of the subtasks.</returns>
    Task<(APIResponseCodeType, object)> UpdateFinishDateAsync(UpdateFinishDateInSubtaskRequest request, string token);
}
