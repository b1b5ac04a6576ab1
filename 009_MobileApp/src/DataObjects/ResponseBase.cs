/*
 * Base for every response type, giving each one a warnings list and an errors list, each entry
 * holding a code and a message.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MobileApp.DataObjects
{
    public class ResponseBase
    {
        /// <summary>
        /// Both lists are created here, so derived responses never start with null lists even when
        /// the JSON leaves them out.
        /// </summary>
        public ResponseBase()
        {
            Warnings = new List<ResponseStatusItem>();
            Errors = new List<ResponseStatusItem>();
        }

        [JsonProperty("warns")]
        public List<ResponseStatusItem> Warnings { get; set; }

        [JsonProperty("errs")]
        public List<ResponseStatusItem> Errors { get; set; }
    }

    /// <summary>
    /// One status entry: an integer code and a message string.
    /// </summary>
    public class ResponseStatusItem
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("msg")]
        public string Message { get; set; }
    }
}
