namespace Application.Platform.Interfaces.Repositories;

using Application.Shared.RecurrenceToTaskRequests;
using Domain.Enums;

/// <summary>
/// Represents the interface for the repository of the recurrence to tasks.
/// </summary>
public interface IRecurrenceToTaskRepository
{
    /// <summary>
    /// Represents the method for creating the recurrence to tasks asynchronously.
    /// </summary>
    /// <param name="request">The request to create the recurrence to tasks.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to create the recurrence to tasks.</returns>
    Task<(APIResponseCodeType, object)> CreateAsync(CreateRecurrenceToTaskRequest request, string token);

    /// <summary>
    /// Represents the method for deleting the recurrence to tasks by id asynchronously.
    /// </summary>
    /// <param name="request">The request to delete the recurrence to tasks by id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to delete the recurrence to tasks by id.</returns>
    Task<(APIResponseCodeType, object)> DeleteByIdAsync(DeleteRecurrenceToTaskByIdRequest request, string token);

    /// <summary>
    /// Represents the method for getting the recurrence to tasks by id asynchronously.
    /// </summary>
    /// <param name="request">The request to get the recurrence to tasks by id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to get the recurrence to tasks by id.</returns>
    Task<(APIResponseCodeType, object)> GetRecurrenceToTaskByIdAsync(GetRecurrenceToTaskByIdRequest request, string token);

    /// <summary>
    /// Represents the method for updating the recurrence to tasks asynchronously.
    /// </summary>
    /// <param name="request">The request to update the recurrence to tasks.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to update the recurrence to tasks.</returns>
    Task<(APIResponseCodeType, object)> UpdateAsync(UpdateRecurrenceToTaskRequest request, string token);
}
