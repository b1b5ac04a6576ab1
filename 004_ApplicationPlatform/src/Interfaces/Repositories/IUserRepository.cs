namespace Application.Platform.Interfaces.Repositories;

using Application.Shared.UserRequests;
using Domain.Enums;

/// <summary>
/// Represents the interface for the repository of the user.
/// </summary>
public interface IUserRepository
{
    /// <summary>
    /// Represents the method for deleting a user asynchronously.
    /// </summary>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to delete a user.</returns>
    Task<(APIResponseCodeType, object)> DeleteUserAsync(string token);

    /// <summary>
    /// Represents the method for getting the user asynchronously by a search parameter.
    /// </summary>
    /// <param name="request">The request to get the user by a search parameter.</param>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to get the user by a search parameter.</returns>
    Task<(APIResponseCodeType, object)> GetUsersBySearchParameterAsync(GetUsersBySearchParameterRequest request, string token);

    /// <summary>
    /// Represents the method for sending an email to restore the user password asynchronously.
    /// </summary>
    /// <param name="request">The request to send an email to restore the user password.</param>
    /// <returns>The response of the request that pass to send an email to restore the user password.</returns>
    Task<(APIResponseCodeType, object)> SendRestoreUserPasswordAsync(SendRestoreUserPasswordRequest request);

    /// <summary>
    /// Represents the method for sending an email to verify the user email asynchronously.
    /// </summary>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to send an email to verify the user email.</returns>
    Task<(APIResponseCodeType, object)> SendVerifyUserEmailAsync(string token);

    /// <summary>
    /// Represents the method fot sign in a user with a password asynchronously.
    /// </summary>
    /// <param name="request">The request to sign in the user with a password.</param>
    /// <returns>The response of the request that pass to sign in the user with a password.</returns>
    Task<(APIResponseCodeType, object)> SignInUserWithPasswordAsync(SignInUserWithPasswordRequest request);

    /// <summary>
    /// Represents the method for signing up a user asynchronously.
    /// </summary>
    /// <param name="request">The request to sign up a user.</param>
    /// <returns>The response of the request that pass to sign up the user.</returns>
    Task<(APIResponseCodeType, object)> SignUpUserAsync(SignUpUserRequest request);

    /// <summary>
    /// Represents the method for updating a user account asynchronously.
    /// </summary>
    /// <param name="token">The token to validate the authentication.</param>
    /// <returns>The response of the request that pass to update a user's account.</returns>
    Task<(APIResponseCodeType, object)> UpdateUserStatusAsync(string token);
}
