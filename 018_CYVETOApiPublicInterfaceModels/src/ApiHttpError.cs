/*
 * Models the error body the API returns and builds one from an HTTP response when the body looks
 * like an error. TryDeserialize reads the content as text and checks it for braces and for the
 * error or Message key names. It then lets Json.NET fill Error, ErrorMessage (from Message or
 * error_description), ErrorDetail and the exception fields. GetErrorCode maps Error onto
 * ApiHttpErrorCodes, and ErrorMessageIsJson reports whether the message text itself parses as
 * JSON.
 */
using Newtonsoft.Json;
using CYVETO.Api.PublicInterface.Models.Enums;
using System;
using System.Net.Http;

namespace CYVETO.Api.PublicInterface.Models
{
    public class ApiHttpError
    {
        /// <summary>
        /// These names serve twice: as JSON property names, and as plain substrings that
        /// TryDeserialize looks for before it tries to parse.
        /// </summary>
        private const string ErrorFieldJsonProperty = "error";
        private const string MessageFieldJsonProperty = "Message";
        private const string ContentTypeHeader = "content-type";        
        private const string ApplicationJsonMediaType = "application/json";

        [JsonProperty(ErrorFieldJsonProperty)]
        public string Error { get; set; }

        /// <summary>
        /// Returns null only when Error is null or blank. The parse ignores case, so "notfound" and
        /// "NotFound" give the same member, and a numeric string is also accepted by Enum.TryParse.
        /// </summary>
        public ApiHttpErrorCodes? GetErrorCode()
        {
            if (!string.IsNullOrWhiteSpace(Error))
            {
                if (Enum.TryParse(Error, true, out ApiHttpErrorCodes result))
                {
                    return result;
                }
                else
                {
                    // A non-blank code that does not parse throws here instead of returning null.
                    throw new NotSupportedException($"error code returned from API: '{Error}' is not on Enum, ApiHttpErrorCodes");
                }
            }
            return null;
        }

        /// <summary>
        /// Determines if the API returned an error with a message for an HTTP error response
        /// </summary>
        public bool ErrorMessageIsJson
        {
            get
            {
                // Any exception from parsing yields false, so a null or plain-text message reports
                // false. A bare number or quoted string still counts as JSON.
                return IsJson(ErrorMessage);
            }
        }

        private bool IsJson(string value)
        {
            try
            {
                JsonConvert.DeserializeObject(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        [JsonProperty(MessageFieldJsonProperty)]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// This write-only private setter is reached only through deserialization and stores its
        /// value in ErrorMessage. If a body has both Message and error_description, whichever
        /// appears later in the JSON wins.
        /// </summary>
        [JsonProperty("error_description")]
        private string ErrorDescription { set { ErrorMessage = value; } }

        [JsonProperty("MessageDetail")]
        public string ErrorDetail { get; set; }

        public string ExceptionType { get; set; }
        public string ExceptionMessage { get; set; }

        /// <summary>
        /// Blocks on reading the content. It parses only when the body has a '{', a '}' and the
        /// substring "error" or "Message" anywhere in it. A body that merely mentions either word
        /// still passes this screen. It returns true only after a successful parse; on every other
        /// path error stays null.
        /// </summary>
        public static bool TryDeserialize(HttpResponseMessage response, out ApiHttpError error)
        {
            error = null;
            if (response != null)
            {                
                var responseContent = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();                
                if (!string.IsNullOrWhiteSpace(responseContent) && responseContent.Contains("{") && responseContent.Contains("}"))
                {                    
                    if (responseContent.Contains(ErrorFieldJsonProperty) ||
                        responseContent.Contains(MessageFieldJsonProperty))
                    {
                        try
                        {
                            error = JsonConvert.DeserializeObject<ApiHttpError>(responseContent);
                            return true;
                        }
                        catch
                        {                            
                            return false;
                        }
                    }                    
                }
            }
            return false;
        }
    }
}
