using System;
using CYVETO.Api.PublicInterface.Models;

namespace CYVETO.Api.PublicInterface.Exceptions
{
    /// <summary>
    /// An HTTP error reply the API described with an ApiHttpError; the message is its error
    /// message, else its error code.
    /// </summary>
    public class ApiHttpErrorException : Exception
    {
        public ApiHttpErrorException(ApiHttpError apiHttpError)
            : base(apiHttpError?.ErrorMessage ?? apiHttpError?.Error)
        {
            ApiHttpError = apiHttpError;
        }

        public ApiHttpError ApiHttpError { get; }
    }
}
