namespace Application.Platform.Interfaces.Repositories;

using Application.Shared.UserNotificationRequests;
using Domain.Enums;

/// <summary>
/// Represents the interface for the repository of the user notifications.
/// </summary>
public interface IUserNotificationRepository
{
    /// <summary>
    /// Represents the method for creating the user notifications asynchronously.
    /// </summary>
    /// <param name="request">The request to create the user notifications.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to create the user notifications.</returns>
    Task<(APIResponseCodeType, object)> CreateUserNotificationAsync(CreateUserNotificationRequest request, string token);

    /// <summary>
    /// Represents the method for deleting the user notifications by id asynchronously.
    /// </summary>
    /// <param name="request">The request to delete the user notifications by id.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to delete the user notifications by id.</returns>
    Task<(APIResponseCodeType, object)> DeleteUserNotificationAsync(DeleteUserNotificationByIdRequest request, string token);

    /// <summary>
    /// Represents the method for getting the user's notifications asynchronously.
    /// </summary>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to get the user's notifications.</returns>
    Task<(APIResponseCodeType, object)> GetUserNotificationAsync(string token);

    /// <summary>
    /// Represents the method for getting the user's notifications configurations asynchronously.
    /// </summary>
    /// <param name="key">The key to validate the authentication.</param>
    /// <returns>The response of the request that pass to get the user's notifications.</returns>
    Task<(APIResponseCodeType, object)> GetUserNotificationConfigurationsAsync(string key);

    /// <summary>
    /// Represents the method for updating the users' notification daily reminders asynchronously.
    /// </summary>
    /// <param name="request">The request to update the users' notification daily reminders.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to update the users' notification daily reminders.</returns>
    Task<(APIResponseCodeType, object)> UpdateDailyRemindersOfUserNotificationAsync(UpdateDailyRemindersOfUserNotificationRequest request, string token);
}
