using MobileApp.Dictionaries;
using MobileApp.Enums;
using MobileApp.Model;
using MobileApp.Model.PanelInfo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MobileApp.Helpers
{
    /// <summary>
    /// The panel server's JSON API at http://{Settings IP}:{Settings Port}/api/{method}. Reads take
    /// their arguments in the query and answer JSON; writes post a JSON body and succeed on a 2xx
    /// status. Every call but the login sends the stored JWT as a bearer token. A failed read gives an
    /// empty list, or null for a single object; a failed write gives false.
    /// </summary>
    public static class APIHelper
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private static string BaseAddress => "http://" + Settings.getInstance().IP + ":" + Settings.getInstance().Port + "/api/";

        #region Authorization
        /// <summary>
        /// Posts the credentials to "login"; the reply {"token": "..."} holds the JWT followed by the
        /// encrypted server version as a fourth dot-separated part. Null when the server refuses.
        /// </summary>
        public static async Task<string> Login(string login, string password)
        {
            var reply = await SendAsync(HttpMethod.Post, "login", JsonConvert.SerializeObject(new { login, password }), false);
            return reply == null ? null : (string)JObject.Parse(reply)["token"];
        }

        /// <summary>
        /// A stored token that has not expired (its "exp" claim) and that the server accepts
        /// ("check_token").
        /// </summary>
        public static async Task<bool> IsTokenValid()
        {
            var token = await SecureStorage.GetAsync(AppConstants.JwtTokenSecureKey);
            if (string.IsNullOrEmpty(token) || IsTokenExpired(token))
                return false;
            return await SendAsync(HttpMethod.Get, "check_token", null) != null;
        }

        /// <summary>
        /// True when the token is no JWT or its "exp" time (seconds since 1970, UTC) has passed; a
        /// token without "exp" does not expire.
        /// </summary>
        private static bool IsTokenExpired(string token)
        {
            var parts = token.Split('.');
            if (parts.Length != 3)
                return true;
            try
            {
                var payload = parts[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                var exp = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)))["exp"];
                return exp != null && DateTimeOffset.FromUnixTimeSeconds((long)exp) <= DateTimeOffset.UtcNow;
            }
            catch (Exception e) when (e is FormatException || e is JsonException || e is ArgumentException || e is InvalidCastException)
            {
                return true;
            }
        }
        #endregion

        #region Dictionaries
        public static Task<ObservableCollection<string>> GetPerformers()
        {
            return GetListAsync<string>("get_performers");
        }

        public static Task<ObservableCollection<Template>> GetTemplates()
        {
            return GetListAsync<Template>("get_templates");
        }
        #endregion

        #region Requests
        public static Task<ObservableCollection<Request>> GetPerformerRequests()
        {
            return GetListAsync<Request>("get_performer_requests");
        }

        public static Task<Request> GetRequestDetailsAsync(long requestId)
        {
            return GetAsync<Request>("get_request_details?request_id=" + requestId);
        }

        /// <summary>
        /// The request's chosen templates of one group type: 1 problems, 2 work done.
        /// </summary>
        public static Task<ObservableCollection<RequestTemplate>> GetRequestTemplates(long requestId, int groupTypeId)
        {
            return GetListAsync<RequestTemplate>("get_request_templates?request_id=" + requestId + "&group_type_id=" + groupTypeId);
        }

        /// <summary>
        /// Replaces the request's chosen templates (both group types) with these.
        /// </summary>
        public static Task<bool> SetRequestTemplates(long requestId, ObservableCollection<RequestTemplate> templates)
        {
            return PostAsync("set_request_templates?request_id=" + requestId, JsonConvert.SerializeObject(templates));
        }

        public static Task<bool> UpdateRequestState(long requestId, States state)
        {
            return PostAsync("update_request_state", JsonConvert.SerializeObject(new { request_id = requestId, state_id = (int)state }));
        }

        public static Task<bool> UpdateRequest(Request request)
        {
            return PostAsync("update_request", request.ToJson());
        }

        public static Task<ObservableCollection<RequestChangelog>> GetRequestChangelogs(long requestId)
        {
            return GetListAsync<RequestChangelog>("get_request_changelogs?request_id=" + requestId);
        }
        #endregion

        #region Panel
        public static Task<Panel> GetPanelCardInfo(string panelId)
        {
            return GetAsync<Panel>("get_panel_card_info?panel_id=" + Uri.EscapeDataString(panelId ?? ""));
        }

        public static Task<PanelDevices> GetPanelDevices(string panelId)
        {
            return GetAsync<PanelDevices>("get_panel_devices?panel_id=" + Uri.EscapeDataString(panelId ?? ""));
        }

        public static Task<PanelStandState> GetPanelStandState(string panelId)
        {
            return GetAsync<PanelStandState>("get_panel_stand_state?panel_id=" + Uri.EscapeDataString(panelId ?? ""));
        }

        /// <summary>
        /// One of the panel's lists by its method name: get_panel_zones, get_panel_groups,
        /// get_panel_events, get_panel_responsibles.
        /// </summary>
        public static Task<ObservableCollection<T>> GetPanelInfo<T>(string panelId, string method)
        {
            return GetListAsync<T>(method + "?panel_id=" + Uri.EscapeDataString(panelId ?? ""));
        }

        /// <summary>
        /// The panel's pictures of one type ("schema" or "photo").
        /// </summary>
        public static Task<ObservableCollection<T>> GetPanelPictures<T>(string panelId, string pictureType)
        {
            return GetListAsync<T>("get_panel_pictures?panel_id=" + Uri.EscapeDataString(panelId ?? "") + "&picture_type=" + Uri.EscapeDataString(pictureType ?? ""));
        }

        /// <summary>
        /// Sends a remote command to the panel ("command" a RemoteCommandType name, "panel_id", and
        /// what the command needs); true when the server took it.
        /// </summary>
        public static Task<bool> SendRemoteCommand(Dictionary<string, string> metadata)
        {
            return PostAsync("send_remote_command", JsonConvert.SerializeObject(metadata));
        }
        #endregion

        #region Transport
        private static async Task<T> GetAsync<T>(string path) where T : class
        {
            var reply = await SendAsync(HttpMethod.Get, path, null);
            return reply == null ? null : JsonConvert.DeserializeObject<T>(reply);
        }

        private static async Task<ObservableCollection<T>> GetListAsync<T>(string path)
        {
            var reply = await SendAsync(HttpMethod.Get, path, null);
            return (reply == null ? null : JsonConvert.DeserializeObject<ObservableCollection<T>>(reply)) ?? new ObservableCollection<T>();
        }

        private static async Task<bool> PostAsync(string path, string json)
        {
            return await SendAsync(HttpMethod.Post, path, json) != null;
        }

        /// <summary>
        /// The reply's body, or null when the server cannot be reached or does not answer 2xx.
        /// </summary>
        private static async Task<string> SendAsync(HttpMethod method, string path, string json, bool authorized = true)
        {
            try
            {
                using (var request = new HttpRequestMessage(method, BaseAddress + path))
                {
                    if (authorized)
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", await SecureStorage.GetAsync(AppConstants.JwtTokenSecureKey));
                    if (json != null)
                        request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                    using (var response = await _client.SendAsync(request))
                    {
                        if (!response.IsSuccessStatusCode)
                            return null;
                        return await response.Content.ReadAsStringAsync();
                    }
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException || e is InvalidOperationException)
            {
                return null;
            }
        }
        #endregion
    }
}
