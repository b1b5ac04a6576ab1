/*
 * Completes a Google OAuth authorization-code sign-in. GetAccessTokenAsync posts the code with the
 * app's client id and secret to the token endpoint and returns the access_token field.
 * GetGoogleAccountAsync then exchanges that token for a GoogleAccount from the userinfo endpoint.
 * ExtractAccessTokenFromUrl reads a token directly from a redirect URL instead. One HttpClient
 * serves both network calls, and every failure comes back as null rather than as an exception.
 */
using MobileApp.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace MobileApp.Logic.Service
{
    public class GoogleClient:IDisposable
    {
        private HttpClient client;

        public GoogleClient()
        {
            client = new HttpClient();
        }

        public void Dispose()
        {
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
        }

        public async Task<string> GetAccessTokenAsync(string code)
        {
            try
            {
                string uri = "https://www.googleapis.com/oauth2/v4/token";
                // Form-encoded body for the standard authorization_code grant. The redirect_uri
                // has to match the one used when the code was requested, or the token endpoint
                // rejects the exchange.
                var content = new FormUrlEncodedContent(new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("code", code),
                    new KeyValuePair<string, string>("client_id", MobileApp.Specific.Common.SpecificCommonConstants.GoogleSignInClientId),
                    new KeyValuePair<string, string>("client_secret", MobileApp.Specific.Common.SpecificCommonConstants.GoogleSignInClientSecret),
                    new KeyValuePair<string, string>("redirect_uri", "https://blank.org"),
                    new KeyValuePair<string, string>("grant_type", "authorization_code")
                });

                var result = await client.PostAsync(uri, content);
                string msg = await result.Content.ReadAsStringAsync();

                // A reply without access_token, such as an error body, yields null here. An empty
                // or non-JSON reply throws, and the catch also returns null.
                JObject jsonDe = JsonConvert.DeserializeObject<JObject>(msg);
                return jsonDe.Value<string>("access_token");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<GoogleAccount> GetGoogleAccountAsync(string accessToken)
        {
            if (string.IsNullOrEmpty(accessToken))
            {
                return null;
            }

            try
            {
                string json = await client.GetStringAsync("https://www.googleapis.com/oauth2/v1/userinfo?access_token=" + accessToken);

                if (!string.IsNullOrEmpty(json))
                {
                    return JsonConvert.DeserializeObject<GoogleAccount>(json);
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

        public static string ExtractAccessTokenFromUrl(string url)
        {
            if (url.Contains("access_token="))
            {
                // Takes the first &-separated piece containing access_token= and returns the text
                // after its first '='. For example, "x#access_token=ab12&expires_in=3600" yields
                // "ab12".
                return url.Split('&').FirstOrDefault(s => s.Contains("access_token=")).Split('=')[1];
            }
            else
            {
                return string.Empty;
            }
        }

    }
}
