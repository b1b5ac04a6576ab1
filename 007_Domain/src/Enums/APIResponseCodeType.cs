/*
 * Response codes with human-readable Description texts; the later members are aliases sharing the
 * value of an earlier one.
 */
using System.ComponentModel;

namespace Domain.Enums
{
    public enum APIResponseCodeType
    {
        /// <summary>
        /// Zero, so default(APIResponseCodeType) and an unset field read as BadRequest.
        /// </summary>
        [Description("Bad request.")]
        BadRequest = 0,
        [Description("Unable to process the request.")]
        Failure = 1,
        [Description("Unable to send request to the server.")]
        InternalError = 2,
        [Description("Request resource not found.")]
        NotFound = 3,
        [Description("Request route not found.")]
        RouteNotFound = 4,
        [Description("Request successful.")]
        Success = 5,
        [Description("Request not authorized.")]
        Unauthorized = 6,
        // Names the UI uses for the same codes.
        [Description("Request successful.")]
        OK = Success,
        /// <summary>
        /// Six names share the value 5, so ToString may print any of them; each alias repeats
        /// Success's Description, so a lookup by the returned name gives the same text.
        /// </summary>
        [Description("Request successful.")]
        Ok = Success,
        [Description("Request successful.")]
        Successful = Success,
        [Description("Request successful.")]
        CorrectResponse = Success,
        [Description("Request successful.")]
        IsSuccessStatusCode = Success,
        /// <summary>
        /// Shares 2 with InternalError and carries the same text.
        /// </summary>
        [Description("Unable to send request to the server.")]
        NotAvailable = InternalError
    }
}
