namespace Application.Platform.Interfaces.Repositories;

using Application.Shared.TaskRequests;
using Domain.Enums;

/// <summary>
/// Represents the interface for the repository of the tasks.
/// </summary>
public interface ITaskRepository
{
    /// <summary>
    /// Represents the method for creating the tasks asynchronously.
    /// </summary>
    /// <param name="request">The request to create the tasks.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to create the tasks.</returns>
    Task<(APIResponseCodeType, object)> CreateAsync(CreateTaskRequest request, string token);

    /// <summary>
    /// Represents the method for deleting the tasks by id asynchronously.
    /// </summary>
    /// <param name="request">The request to delete the tasks by id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to delete the tasks by id.</returns>
    Task<(APIResponseCodeType, object)> DeleteByIdAsync(DeleteTaskByIdRequest request, string token);

    /// <summary>
    /// Represents the method for deleting the tasks by recurrence to task id asynchronously.
    /// </summary>
    /// <param name="request">The request to delete the tasks by recurrence to task id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to delete the tasks by recurrence to task id.</returns>
    Task<(APIResponseCodeType, object)> DeleteByRecurrenceIdAsync(DeleteTasksByRecurrenceToTaskIdRequest request, string token);

    /// <summary>
    /// Represents the method for getting all the personal tasks of a user asynchronously.
    /// </summary>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to get all the personal tasks of the user.</returns>
    Task<(APIResponseCodeType, object)> GetAllPersonalTasksAsync(string token);

    /// <summary>
    /// Represents the method for getting all the assigned tasks of a project depending on the status asynchronously.
    /// </summary>
    /// <param name="request">The request to get all the assigned tasks of the project depending on the status.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to get all the assigned tasks of the project depending on the status.</returns>
    Task<(APIResponseCodeType, object)> GetAssignedTaksByStatusAsync(GetAssignedTasksByStatusRequest request, string token);

    /// <summary>
    /// Represents the method for getting all the personal tasks of a project depending on the status asynchronously.
    /// </summary>
    /// <param name="request">The request to get all the personal tasks of a project depending on the status.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to get all the personal tasks of a project depending on the status.</returns>
    Task<(APIResponseCodeType, object)> GetPersonalTasksByProjectIdAndStatusAsync(GetPersonalTasksByProjectIdAndStatusRequest request, string token);

    /// <summary>
    /// Represents the method for getting all the received tasks of a project depending on the status asynchronously.
    /// </summary>
    /// <param name="request">The request to get all the received tasks of the project depending on the status.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to get all the received tasks of the project depending on the status.</returns>
    Task<(APIResponseCodeType, object)> GetReceivedTaksByStatusAsync(GetReceivedTasksByStatusRequest request, string token);

    /// <summary>
    /// Represents the method for getting all the tasks of a project asynchronously.
    /// </summary>
    /// <param name="request">The request to get all the tasks of a project.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to get all the tasks of the project.</returns>
    Task<(APIResponseCodeType, object)> GetTasksByProjectIdAsync(GetTasksByProjectIdRequest request, string token);

    /// <summary>
    /// Represents the method for getting all the tasks by recurrence to task id asynchronously.
    /// </summary>
    /// <param name="request">The request to get all the tasks by recurrence to task id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to get all the tasks by recurrence to task id.</returns>
    Task<(APIResponseCodeType, object)> GetTasksByRecurrenceToTaskIdAsync(GetTasksByRecurrenceToTaskIdRequest request, string token);

    /// <summary>
    /// Represents the method for updating by recurrence to task id asynchronously.
    /// </summary>
    /// <param name="request">The request to update all the tasks by recurrence to task id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to update all the tasks by recurrence to task id.</returns>
    Task<(APIResponseCodeType, object)> UpdateAllRecurrenceTasksAsync(UpdateTaskRequest request, string token);

    /// <summary>
    /// Represents the method for updating the principal properties of the recurrence tasks asynchronously.
    /// </summary>
    /// <param name="request">The request to update the principal properties of the recurrence tasks.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to update the principal properties of the recurrence tasks.</returns>
    Task<(APIResponseCodeType, object)> UpdatePrincipalPropertiesOfRecurrenceTasksAsync(UpdatePrincipalPropertiesOfRecurrenceTasksRequest request, string token);

    /// <summary>
    /// Represents the method for updating the tasks asynchronously.
    /// </summary>
    /// <param name="request">The request to update the tasks.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to update the tasks.</returns>
    Task<(APIResponseCodeType, object)> UpdateAsync(UpdateTaskRequest request, string token);

    /// <summary>
    /// Represents the method for updating the finish date of the tasks asynchronously.
    /// </summary>
    /// <param name="request">The request to update the finish date of the tasks.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to update the finish date of the tasks.</returns>
    Task<(APIResponseCodeType, object)> UpdateFinishDateAsync(UpdateFinishDateInTaskRequest request, string token);
}
