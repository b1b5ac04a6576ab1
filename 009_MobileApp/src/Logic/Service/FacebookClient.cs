/*
 * Reads a Facebook user profile from an OAuth access token. ExtractAccessTokenFromUrl cuts the
 * token out of a login redirect URL, and GetFacebookAccountAsync sends it to the Graph "me"
 * endpoint through one HttpClient rooted there. Failures come back as null or an empty string
 * instead of exceptions. After Dispose the client is null, so a later lookup ends in the catch and
 * returns null.
 */
using MobileApp.Common;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.Logic.Service
{
    public class FacebookClient : IDisposable
    {
        private const string FacebookBaseUrl = "https://www.facebook.com/dialog/oauth?";
        private const string FacebookGraphUrl = "https://graph.facebook.com/v3.0/me/?";
        private HttpClient client;
        
        public FacebookClient() : this("")
        {
        }

        public FacebookClient(string clientId)
        {
            client = new HttpClient
            {
                BaseAddress = new Uri(FacebookGraphUrl)
            };
        }

        public void Dispose()
        {
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
        }

        public async Task<FacebookAccount> GetFacebookAccountAsync(string accessToken)
        {
            if (string.IsNullOrEmpty(accessToken))
            {
                return null;
            }

            try
            {
                // The query replaces the base address's empty query and asks only for name, email,
                // first_name and last_name. HTTP and network errors land in the catch below.
                string json = await client.GetStringAsync("?access_token=" + accessToken + "&fields=name,email,first_name,last_name");

                if (!string.IsNullOrEmpty(json))
                {
                    return JsonConvert.DeserializeObject<FacebookAccount>(json);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string ExtractAccessTokenFromUrl(string requestUrl)
        {
            if (requestUrl.Contains("access_token") && requestUrl.Contains("&expires_in="))
            {
                string trimmedString = requestUrl.Replace("https://www.facebook.com/connect/login_success.html#access_token=", string.Empty);

                // On UWP the http form of the prefix is removed from the original URL instead,
                // overwriting the https result from the line above.
                if (Device.RuntimePlatform == "UWP")
                {
                    trimmedString = requestUrl.Replace("http://www.facebook.com/connect/login_success.html#access_token=", string.Empty);
                }

                // Keeps only the text before expires_in; for example, a remainder of
                // "AB12&expires_in=5183" becomes "AB12".
                return trimmedString.Remove(trimmedString.IndexOf("&expires_in="));
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
