/*
 * Wraps the server's JSON API. Every call goes through Post, which serialises the request and
 * sends it with the one shared HttpClient and the current SharedMobileHelper.ACCESS_TOKEN. Post
 * then turns the body into the typed ApiResponse. TryPost sits over Post for calls that turn
 * failures into null, and the three service classes map each operation to its path. PerformLogin
 * is the one call that changes shared state: a successful answer goes through ApplyLogin, which
 * sets the token every later call sends. Login therefore has to come before calls that need the
 * bearer.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MobileApps.Common.Models;
using MobileApps.Common.Models.ContainerApp;
using MobileApps.Common.Models.Ecommerce;
using MobileApps.Common.Models.Loyalty;
using MobileApps.Common.Models.Notification;
using MobileApps.Common.Models.Request;
using MobileApps.Common.Models.Response;
using Newtonsoft.Json;
using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Services
{
    /// <summary>Calls of the API: a JSON POST to DOMAIN_ROOT_URL/api/..., with the app's access token as bearer.
    /// An answer the server refused still carries its error codes; no answer at all throws.</summary>
    public abstract class ApiService
    {
        /// <summary>
        /// One static client serves every call and service, so connections are reused. A call that
        /// runs past 30 seconds ends in a TaskCanceledException that Post does not catch.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        protected static async Task<TResponse> Post<TResponse>(string path, object request) where TResponse : ApiResponse, new()
        {
            // DOMAIN_ROOT_URL is read anew at each call, so changing it redirects the calls that
            // follow. Paths carry no leading slash; for example, "app/home" goes to
            // DOMAIN_ROOT_URL + "/api/app/home".
            var message = new HttpRequestMessage(HttpMethod.Post, DOMAIN_ROOT_URL + "/api/" + path)
            {
                Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"),
            };
            // Before a login sets the token, the request goes out with no Authorization header.
            if (!string.IsNullOrEmpty(ACCESS_TOKEN))
                message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", ACCESS_TOKEN);
            using (var response = await client.SendAsync(message).ConfigureAwait(false))
            {
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // A body that is empty, blank or the JSON literal null yields null here. A body
                // that is not valid JSON throws from DeserializeObject and leaves Post.
                var result = string.IsNullOrWhiteSpace(body) ? null : JsonConvert.DeserializeObject<TResponse>(body);
                if (result == null)
                {
                    result = new TResponse();
                    // The status code is consulted only when there is no readable body: 404
                    // becomes NotFound, and anything else, even 200 with no body, becomes
                    // GeneralException.
                    result.Errors.Add(response.StatusCode == System.Net.HttpStatusCode.NotFound ? ErrorCode.NotFound : ErrorCode.GeneralException);
                }
                return result;
            }
        }

        /// <summary>The same call for a caller that reads a missing answer as null.</summary>
        protected static async Task<TResponse> TryPost<TResponse>(string path, object request) where TResponse : ApiResponse, new()
        {
            // Every exception from Post ends as null after a log entry, including timeouts, lost
            // connections and unreadable JSON. Callers must test for null as well as for Errors.
            try { return await Post<TResponse>(path, request).ConfigureAwait(false); }
            catch (Exception ex)
            {
                Log.Error("API call " + path + " failed.", ex.Message);
                return null;
            }
        }
    }

    public class AccountApiService : ApiService
    {
        /// <summary>Logs the app (and the member, where one is named) in; a successful answer becomes the app's state
        /// before onResponse sees it.</summary>
        public async Task<LoginAppApiResponse> PerformLogin(LoginAppApiRequest request, Action<LoginAppApiResponse> onResponse = null, Action<Exception, AlertMessage> onError = null)
        {
            LoginAppApiResponse response;
            try
            {
                // Post rather than TryPost is used here, so a failed connection reaches onError
                // with ConnectionFailure instead of only the log.
                response = await Post<LoginAppApiResponse>("account/login", request).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                onError?.Invoke(ex, AlertMessage.ConnectionFailure);
                return null;
            }
            // A refused login leaves the previous token, title and colours in place.
            if (response.Success)
                ApplyLogin(response);
            // onResponse receives refused answers too and has to check Success itself; it is never
            // called when the connection failed.
            onResponse?.Invoke(response);
            return response;
        }

        /// <summary>
        /// This and the calls below return null on a failed connection and take no callbacks.
        /// </summary>
        public Task<SignupMemberApiResponse> SignupMember(SignupMemberApiRequest request) => TryPost<SignupMemberApiResponse>("account/signup", request);

        public Task<RegisterDeviceEndpointResponse> RegisterDeviceEndpoint(RegisterDeviceEndpointRequest request) => TryPost<RegisterDeviceEndpointResponse>("account/device-endpoint", request);

        public Task<UpdateNotificationCountResponse> UpdateNotificationCount(UpdateNotificationCountRequest request) => TryPost<UpdateNotificationCountResponse>("account/notification-count", request);
    }

    public class AppApiService : ApiService
    {
        public Task<GetDashboardAppApiResponse> GetHome(GetDashboardAppApiRequest request) => TryPost<GetDashboardAppApiResponse>("app/home", request);

        public Task<GetLoyaltyProgramApiResponse> GetLoyaltyProgram(GetLoyaltyProgramApiRequest request) => TryPost<GetLoyaltyProgramApiResponse>("app/loyalty-program", request);

        public Task<ScanLoyaltyCodeApiResponse> LoyaltyScan(ScanLoyaltyCodeApiRequest request) => TryPost<ScanLoyaltyCodeApiResponse>("app/loyalty-scan", request);

        public Task<RedeemLoyaltyRewardApiResponse> RedeemLoyaltyReward(RedeemLoyaltyRewardApiRequest request) => TryPost<RedeemLoyaltyRewardApiResponse>("app/loyalty-redeem", request);

        public Task<GetOfferApiResponse> GetOffer(GetOfferApiRequest request) => TryPost<GetOfferApiResponse>("app/offer", request);

        public Task<PurchaseOfferApiResponse> PurchaseOffer(PurchaseOfferApiRequest request) => TryPost<PurchaseOfferApiResponse>("app/offer-purchase", request);

        public Task<RedeemOfferApiResponse> RedeemOffer(RedeemOfferApiRequest request) => TryPost<RedeemOfferApiResponse>("app/offer-redeem", request);

        public Task<MarkMessageAsReadApiResponse> MarkMessageAsRead(MarkMessageAsReadApiRequest request) => TryPost<MarkMessageAsReadApiResponse>("app/message-read", request);

        public Task<RegisterStatisticActionApiResponse> RegisterStatisticAction(RegisterStatisticActionApiRequest request) => TryPost<RegisterStatisticActionApiResponse>("app/statistic", request);
    }

    public class ContainerAppApiService : ApiService
    {
        public Task<GetSessionTopicArnResponse> GetTopicArnForNotifications(GetSessionTopicArnRequest request) => TryPost<GetSessionTopicArnResponse>("container/topic-arn", request);

        public Task<RemoveDataAccessApiResponse> RemoveDataAccess(RemoveDataAccessApiRequest request) => TryPost<RemoveDataAccessApiResponse>("container/remove-data-access", request);
    }
}
