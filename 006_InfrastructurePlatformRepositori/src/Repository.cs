using Application.Shared.Helpers;
using Application.Shared.Wrappers;
using Domain.Enums;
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
        /// The Authorization header on this client is overwritten by each call that has a token, so
        /// concurrent callers sharing this instance can send each other's token.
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
        /// anything else takes its code and data from the wrapper in the body.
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
            // Other non-success statuses still reach here, so their body has to deserialize as a
            // wrapper.
            var response = DeserializationHelpers.DeserializeData<APIResponseWrapper>(await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false));
            return (response.ResponseCode, response.Data);
        }              

        #endregion

        #region Private Methods

        private async Task<HttpResponseMessage> BasePostAsync(string requestUri, object content, string token)
        {            
            // A null or empty token leaves any earlier Authorization header in place rather than
            // clearing it.
            if (!string.IsNullOrEmpty(token))
            {
                HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }            
            try
            {
                var stringContent = CommonHelpers.GenerateHttpContent(content);
                // Every failure to send, including timeouts and cancellations, becomes null, which
                // the caller reports as InternalError.
                return await HttpClient.PostAsync(requestUri, stringContent).ConfigureAwait(false);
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
