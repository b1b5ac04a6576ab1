/*
 * Singleton session state for the API client. It keeps the current access token in memory and
 * persists the full token response as JSON under one key. Physical devices use SecureStorage and
 * virtual ones use Preferences, with each method choosing the store from the device type.
 * IsResuming marks a short window after the app is flagged as resuming.
 */
using System;
using CYVETO.Api.ApiClient;
using Newtonsoft.Json;
using Xamarin.Essentials;
using CYVETO.Api.PublicInterface.Models;
using System.Threading.Tasks;
using MobileApp.Shared.Common;

namespace MobileApp.Shared.Models
{
    public class SessionContext : ISessionContext
    {
        const string accessTokenKey = "oauth_token";
        const int ResumingTimeoutInSeconds = 2;
        DateTime resumingDateTime;

        // === Static Members

        static readonly SessionContext sessionContext = new SessionContext();

        public static SessionContext Current
        {
            get { return sessionContext; }
        }

        // === Public Members

        public string ApiAccessToken { get; set; }

        /// <summary>
        /// Each read yields a new GUID, so two reads never return the same value.
        /// </summary>
        public string SessionId { get => Guid.NewGuid().ToString(); }

        /// <summary>
        /// With the 2-second window, setting true at 10:00:00 makes this read true until 10:00:02.
        /// Assigning false does nothing; the flag clears only when the window passes, and it reads
        /// false while resumingDateTime is still its default.
        /// </summary>
        public Boolean IsResuming { 
            get { return DateTime.Now < resumingDateTime.AddSeconds(ResumingTimeoutInSeconds); }
            set {if(value) resumingDateTime = DateTime.Now; }
        }

        /// <summary>
        /// Returns null when nothing, or only whitespace, is stored; it does not update
        /// ApiAccessToken.
        /// </summary>
        public async Task<TokenResponse> GetApiTokenResponse()
        {
            string response;
            if (DeviceInfo.DeviceType == DeviceType.Virtual) { // Secure Storage is not available on virtual devices, using Preferences instead.
                response = Preferences.Get(accessTokenKey, null);
            } else {
                response = await SecureStorage.GetAsync(accessTokenKey);
            }

            if (!string.IsNullOrWhiteSpace(response))
            {
                var tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(response);
                return tokenResponse;
            }
            return null;
        }

        /// <summary>
        /// Storage errors are swallowed, so ApiAccessToken is still updated even when the response
        /// could not be saved.
        /// </summary>
        public async Task StoreApiTokenResponse(TokenResponse apiTokenResponse)
        {
            try
            {
                if (DeviceInfo.DeviceType == DeviceType.Virtual) { // Secure Storage is not available on virtual devices, using Preferences instead.
                    Preferences.Set(accessTokenKey, JsonConvert.SerializeObject(apiTokenResponse));
                } else {
                    await SecureStorage.SetAsync(accessTokenKey, JsonConvert.SerializeObject(apiTokenResponse));
                }
            }
            catch (Exception)
            {
            }
            ApiAccessToken = apiTokenResponse.AccessToken;
        }

        /// <summary>
        /// Removes the stored response but leaves ApiAccessToken in memory. SecureStorage is used
        /// only when the device type is Physical.
        /// </summary>
        public void ClearApiAccessToken()
        {
            if (DeviceInfo.DeviceType == DeviceType.Physical) // Secure Storage is not available on virtual devices, using Preferences instead.
                SecureStorage.Remove(accessTokenKey);
            else
                Preferences.Remove(accessTokenKey);
        }
    }
}
