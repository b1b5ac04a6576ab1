using Application.Shared.Helpers;
using Application.Shared.Wrappers;
using Domain.Enums;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    /// <summary>
    /// Base for every repository: sends a JSON POST and turns each outcome into a response code and
    /// data, without throwing.
    /// </summary>
    public abstract class Repository
    {
        #region Public Members

        /// <summary>
        /// Each call puts its token on its own request, so the Authorization header on this client's
        /// default headers is not changed by calls.
        /// </summary>
        public HttpClient HttpClient;

        #endregion

        #region Constructor

        public Repository(HttpClient httpClient)
        {
            HttpClient = httpClient;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Result mapping: a failed transport gives InternalError, HTTP 404 gives NotFound, and
        /// anything else takes its code and data from the wrapper in the body (InternalError when
        /// the body is not a wrapper).
        /// </summary>
        public async Task<(APIResponseCodeType ResponseCode, object Data)> PostAsync(string requestUri, object content, string token)
        {
            var responseMessage = await BasePostAsync(requestUri, content, token).ConfigureAwait(false);
            if (responseMessage == null)
            {
                return (APIResponseCodeType.InternalError, null);
            }
            // The 404 check comes before deserialization because a missing endpoint returns no API
            // wrapper to read.
            if (responseMessage.StatusCode.Equals(HttpStatusCode.NotFound))
            {
                return (APIResponseCodeType.NotFound, null);
            }
            // Other non-success statuses still reach here; a body that is not a wrapper gives
            // InternalError.
            APIResponseWrapper response;
            try
            {
                response = DeserializationHelpers.DeserializeData<APIResponseWrapper>(await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
            catch
            {
                return (APIResponseCodeType.InternalError, null);
            }
            if (response == null)
            {
                return (APIResponseCodeType.InternalError, null);
            }
            return (response.ResponseCode, response.Data);
        }              

        #endregion

        #region Private Methods

        private async Task<HttpResponseMessage> BasePostAsync(string requestUri, object content, string token)
        {            
            // A null or empty token sends the request without an Authorization header of its own.
            var request = new HttpRequestMessage { Method = HttpMethod.Post };
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }            
            try
            {
                var stringContent = CommonHelpers.GenerateHttpContent(content);
                // Every failure to send, including timeouts and cancellations, becomes null, which
                // the caller reports as InternalError.
                request.RequestUri = new Uri(requestUri, UriKind.RelativeOrAbsolute);
                request.Content = stringContent;
                return await HttpClient.SendAsync(request).ConfigureAwait(false);
            }
            catch
            {
                // this catch block contains all HttpRequestException, OperationCanceledException and all other exceptions
                // all non existent endpoints, connection timeout are located here
                return null;
            }
        }

        #endregion
    }
}
