/*
 * Sends API requests through one shared HttpClient, attaching the stored bearer token, showing a
 * wait overlay, and turning failures into alerts or the login page. GET and POST add
 * APPPROPERTIES.apiUrl in front of the path and call Response. loginCounter and IsReload are
 * static flags that limit how often the login modal is pushed, and Auth.Login resets loginCounter.
 * A transport exception does not propagate: the caller gets a RequestTimeout response instead.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MobileApp.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

using HttpParam = System.Collections.Generic.IDictionary<string, string>;

public class HttpRequest
{
    /// <summary>
    /// Shared by all calls; the Authorization header set on it stays until it is overwritten.
    /// </summary>
    public static readonly HttpClient client = new HttpClient();

    /// <summary>
    /// At 0, the next Unauthorized response may push the login page; after that it stays at 1 until
    /// Auth.Login resets it.
    /// </summary>
    public static int loginCounter = 0;

    /// <summary>
    /// Once true, later non-auth failures no longer push the login page, and nothing here clears
    /// it.
    /// </summary>
    public static bool IsReload = false;

    public static async Task<HttpResponseMessage> GET(string url)
    {
        return await Response(APPPROPERTIES.apiUrl + url, METHOD.GET);
    }
    /// <summary>
    /// isJson sends a JSON body instead of a form body; isHideLoader skips the overlay, and
    /// isHideAlert only suppresses the connection alert.
    /// </summary>
    public static async Task<HttpResponseMessage> POST(string url, object data = null, bool isJson = false, bool isHideLoader = false, bool isHideAlert = false)
    {
        return await Response(APPPROPERTIES.apiUrl + url, METHOD.POST, data, isJson, isHideLoader, 20, isHideAlert);
    }

    public static async Task<HttpResponseMessage> Response(string url, string method, object data = null, bool isJson = false, bool isHideLoader = false, int timeout = 20, bool isHideAlert = false)
    {
        if (!isHideLoader)
        {
            await Application.Current.MainPage.Navigation.PushPopupAsync(new TemplatePopUpActivity());
        }

        // The stored token JSON is parsed on each call; if it can't be read, it is deleted from
        // storage.
        string authResponse = await SecureStorage.GetAsync(SECURESTORAGE.AuthData);
        if (authResponse != null)
        {
            try
            {
                OAuthResponse auth = JsonConvert.DeserializeObject<OAuthResponse>(authResponse);
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", auth.access_token);
            }
            catch (Exception ex)
            {
                _ = ex;
                SecureStorage.Remove(SECURESTORAGE.AuthData);
            }
        }

        // Refreshes APPPROPERTIES.userName from storage before each request.
        string authUser = await SecureStorage.GetAsync(SECURESTORAGE.AppData);
        if (authUser != null)
        {
            APPPROPERTIES.userName = authUser;
        }


        // Starts as RequestTimeout so that an exception in the send below returns that status,
        // which Auth.Login checks.
        HttpResponseMessage res = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
        try
        {
            if (method == METHOD.POST)
            {
                if (isJson)
                {
                    StringContent data1 = null;
                    // Curly single quotes are straightened here, as in ToKeyValue.
                    string jsonData = JsonConvert.SerializeObject(data).Replace("’", "'").Replace("‘", "'");
                    if (data != null)
                    {
                        data1 = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
                    }
                    res = await client.PostAsync(url, data1);
                }
                else
                {
                    FormUrlEncodedContent data1 = null;
                    if (data != null)
                    {
                        // Form fields come from ToKeyValue; for example, the login object yields
                        // grant_type, username and password.
                        data1 = new FormUrlEncodedContent(data.ToKeyValue());
                    }
                    res = await client.PostAsync(url, data1);
                }
            }
            else
            {
                res = await client.GetAsync(url);
            }

        }
        catch (Exception ex)
        {
            _ = ex;
        }

        if (!res.IsSuccessStatusCode)
        {
            // A 401 clears the stored token and pushes the login page only while loginCounter is
            // 0.
            if (res.StatusCode == HttpStatusCode.Unauthorized)
            {
                SecureStorage.Remove(SECURESTORAGE.AuthData);
                if (loginCounter == 0)
                {
                    loginCounter += 1;
                    await Application.Current.MainPage.Navigation.PushModalAsync(new vwLogin());
                }
            }
            else
            {
                try
                {
                    // Other failures read the body as an error object with error and
                    // error_description fields.
                    errorMsg error = JsonConvert.DeserializeObject<errorMsg>(await res.Content.ReadAsStringAsync());
                    if (error != null && !String.IsNullOrEmpty(error.error))
                    {
                        await Application.Current.MainPage.DisplayAlert(error.error, error.error_description, "OK");
                    }
                    // Pushes the login page only the first time while IsReload is false.
                    if (!IsReload)
                    {
                        IsReload = true;
                        await Application.Current.MainPage.Navigation.PushModalAsync(new vwLogin());
                    }
                }
                catch (Exception ex) // Parsing Error
                {
                    _ = ex;

                    // If the body doesn't parse as the error shape, a connection alert is shown
                    // unless isHideAlert is set.
                    if (!isHideAlert)
                    {
                        await Application.Current.MainPage.DisplayAlert("Oops", "Connection Timeout\nPlease check your internet connection", "OK");
                    }
                    if (!IsReload)
                    {
                        await Application.Current.MainPage.Navigation.PushModalAsync(new vwLogin());
                    }
                    IsReload = true;
                }
            }
        }

        if (!isHideLoader)
        {
            // Runs after all alerts and modals are awaited; PopAllPopupAsync removes every open
            // popup, not only the one pushed above.
            await Application.Current.MainPage.Navigation.PopAllPopupAsync();
        }
        return res;
    }

}

public class METHOD
{
    /// <summary>
    /// Response compares by string equality, so any value other than POST is sent as a GET.
    /// </summary>
    public static string GET = "GET";
    public static string POST = "POST";
}
