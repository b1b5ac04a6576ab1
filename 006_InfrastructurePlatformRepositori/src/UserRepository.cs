/*
 * Wraps the platform API's user operations, each sent as one post through the PostAsync inherited
 * from Repository. Calls take one of three shapes. Sign-up, sign-in and password restore send a
 * request body with a null token. Delete, verify-email and status update send no body and only the
 * token. The search sends both. The base class's response code and payload tuple is returned
 * unchanged.
 */
#nullable disable
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.UserRequests;
using Domain.Enums;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    public class UserRepository : Repository, IUserRepository
    {
        /// <summary>
        /// The HttpClient goes unchanged to the base class.
        /// </summary>
        public UserRepository(HttpClient httpClient):base(httpClient)
        {
        }

        /// <summary>
        /// No body is posted; the token is the only input this call sends.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> DeleteUserAsync(string token)
        {
            return await PostAsync(UserEndpoints.DeleteUser, null, token).ConfigureAwait(false);
        }

        public async Task<(APIResponseCodeType, object)> GetUsersBySearchParameterAsync(GetUsersBySearchParameterRequest request, string token)
        {
            // This is the only call here that sends both a request body and a token.
            return await PostAsync(UserEndpoints.GetUsersBySearchParameter, request, token).ConfigureAwait(false);
        }

        public async Task<(APIResponseCodeType, object)> SendRestoreUserPasswordAsync(SendRestoreUserPasswordRequest request)
        {
            // Passes null as the token, like sign-in and sign-up, so the request object is the
            // only input.
            return await PostAsync(UserEndpoints.SendRestoreUserPassword, request, null).ConfigureAwait(false);
        }

        public async Task<(APIResponseCodeType, object)> SendVerifyUserEmailAsync(string token)
        {
            return await PostAsync(UserEndpoints.SendVerifyUserEmail, null, token).ConfigureAwait(false);
        }

        public async Task<(APIResponseCodeType, object)> SignInUserWithPasswordAsync(SignInUserWithPasswordRequest request)
        {
            return await PostAsync(UserEndpoints.SignInUserWithPassword, request, null).ConfigureAwait(false);
        }

        public async Task<(APIResponseCodeType, object)> SignUpUserAsync(SignUpUserRequest request)
        {
            return await PostAsync(UserEndpoints.SignUpUser, request, null).ConfigureAwait(false);
        }

        public async Task<(APIResponseCodeType, object)> UpdateUserStatusAsync(string token)
        {
            return await PostAsync(UserEndpoints.UpdateUserStatus, null, token).ConfigureAwait(false);
        }
    }
}
