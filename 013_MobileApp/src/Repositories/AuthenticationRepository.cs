/*
 * Logs a user in, then immediately reads the profile with the new token. The order matters:
 * SendAsync in RepositoryBase attaches whatever token Settings holds, so the token must be stored
 * before CacheUserDetails calls Me. IsLoggedIn only checks that some token is stored, not that the
 * API still accepts it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Repositories;
using MobileApp.Models.Internal;
using MobileApp.Services;
using Newtonsoft.Json;

namespace MobileApp.Repositories
{
    /// <summary>
    /// Password login against the API's token endpoint; the token and the user's names are kept in
    /// Settings.
    /// </summary>
    public class AuthenticationRepository : RepositoryBase, IAuthenticationRepository
    {
        /// <summary>
        /// Holds only the two fields used from the token reply; other fields are ignored when it is
        /// read.
        /// </summary>
        private class TokenResponse
        {
            [JsonProperty(PropertyName = "access_token")]
            public string AccessToken { get; set; }
            [JsonProperty(PropertyName = "token_type")]
            public string TokenType { get; set; }
        }

        /// <summary>
        /// False when the API refuses the credentials as unauthorized; an error reply with a body
        /// (e.g. invalid_grant) is thrown as ApiErrorResponseException.
        /// </summary>
        public async Task<bool> LoginUser(string username, string password)
        {
            // Null credentials are sent as empty strings, URL-encoded as a password grant form.
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "username", username ?? string.Empty },
                { "password", password ?? string.Empty }
            });

            TokenResponse token;
            try
            {
                // Calls SendAsync directly because the body is a form, not JSON. A token stored
                // from an earlier session is still attached.
                token = await SendAsync<TokenResponse>(HttpMethod.Post, "oauth/token", form);
            }
            catch (UnauthorizedException)
            {
                return false;
            }

            // A success reply without a token, or with an empty body that reads as null, counts as
            // a failed login.
            if (string.IsNullOrEmpty(token?.AccessToken))
            {
                return false;
            }

            await Settings.SetAccessToken(token.AccessToken, token.TokenType);
            // Its own failures are logged and swallowed, so the login still returns true.
            await CacheUserDetails();
            return true;
        }

        public async Task<IUser> Me()
        {
            return await GetAsync<IUser>(ApiPath("me"));
        }

        public void LogoutUser()
        {
            Settings.RemoveAccessToken();
            Settings.RemoveUserInfo();
        }

        public async Task<bool> IsLoggedIn()
        {
            return !string.IsNullOrEmpty(await Settings.AccessToken());
        }

        public async Task CacheUserDetails()
        {
            IUser user;
            try
            {
                user = await Me();
            }
            catch (Exception ex)
            {
                Logger.Log("Could not read the user details", ex);
                return;
            }

            if (!string.IsNullOrWhiteSpace(user?.UserLoginName))
            {
                await Settings.SetUsername(user.UserLoginName, user.FullName);
            }
        }
    }
}
