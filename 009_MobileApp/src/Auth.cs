/*
 * Signs a user in with a password grant, stores the token JSON and user name in secure storage,
 * fetches the user ID, registers the device, and closes the login modal. Logout only removes the
 * stored token JSON.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using MobileApp.Services;

public class Auth
{
    /// <summary>
    /// A null username or password returns Unauthorized without sending a request, and a timeout
    /// from HttpRequest comes back as a fresh RequestTimeout response.
    /// </summary>
    public static async Task<HttpResponseMessage> Login(string username, string password)
    {
        if (username != null && password != null)
        {
            var param = new { grant_type = "password", username = username, password = password };
            HttpResponseMessage res = await HttpRequest.POST("/api/authtoken", param);
            if (res.StatusCode == HttpStatusCode.RequestTimeout)
            {
                return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
            }
            string authResponse = await res.Content.ReadAsStringAsync();
            if (res.IsSuccessStatusCode)
            {
                OAuthResponse userData = JsonConvert.DeserializeObject<OAuthResponse>(authResponse);
                APPPROPERTIES.userName = userData.userName;
                // The raw JSON is stored, and HttpRequest.Response parses it again on every call
                // to get the access token.
                await SecureStorage.SetAsync(SECURESTORAGE.AuthData, authResponse);
                await SecureStorage.SetAsync(SECURESTORAGE.AppData, userData.userName);
                // userID must be set before RegisterDevice, which does nothing while the name or
                // ID is empty.
                APPPROPERTIES.userID = await Helpers.GetUserData();
                await RegisterDevice();
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }

            // Reset after any answered attempt, success or failure, so a later Unauthorized
            // response can push the login page again.
            HttpRequest.loginCounter = 0;
            return res;
        }
        else
        {
            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
        }
    }

    public static bool Logout()
    {
        SecureStorage.Remove(SECURESTORAGE.AuthData);
        return true;
    }

    private static async Task RegisterDevice()
    {
        if (!string.IsNullOrEmpty(APPPROPERTIES.userName) && !string.IsNullOrEmpty(APPPROPERTIES.userID))
        {
            // A missing stored token ID is sent as an empty string.
            string tokenID = await SecureStorage.GetAsync(SECURESTORAGE.TokenId);

            var device = new
            {
                DeviceID = DependencyService.Get<IDeviceService>().GetId().ToString(),
                LastUpdated = DateTime.UtcNow,
                UserName = APPPROPERTIES.userName,
                UserID = APPPROPERTIES.userID,
                TokenID = String.IsNullOrEmpty(tokenID) ? "" : tokenID,
                Platform = DeviceInfo.Platform.ToString(),
                Model = DeviceInfo.Model + " " + DeviceInfo.Version,
                AppVersion = deviceParam.AppVer,
                Active = true
            };

            HttpResponseMessage res = await HttpRequest.POST("/api/Doorknock/PushAddUpdateDevice", device);
        }
    }
}
