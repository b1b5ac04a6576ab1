using System.Net.Http;
using CYVETO.Api.PublicInterface.Exceptions;
using CYVETO.Api.PublicInterface.Models;

namespace CYVETO.Api.PublicInterface.Extensions
{
    public static class HttpResponseMessageExtensions
    {
        /// <summary>
        /// Throws ApiHttpErrorException when the response is an HTTP error whose body reads as an
        /// ApiHttpError; otherwise returns and leaves the response to the caller.
        /// </summary>
        public static void ThrowIfApiHttpError(this HttpResponseMessage response)
        {
            if (response != null && !response.IsSuccessStatusCode && ApiHttpError.TryDeserialize(response, out var error))
                throw new ApiHttpErrorException(error);
        }
    }
}
