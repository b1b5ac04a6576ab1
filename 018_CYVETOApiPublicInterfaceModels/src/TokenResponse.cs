/*
 * Token response mapped from the JSON names 'access_token', '.issued' and '.expires'. The two
 * dates are kept as strings and parsed into DateTime values on each read.
 */
using System;
using Newtonsoft.Json;

namespace CYVETO.Api.PublicInterface.Models
{
    public class TokenResponse
    {
        /// <summary>
        /// The Bearer access token
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// .issued date
        /// </summary>
        [JsonProperty(".issued")]
        public string Issued { get; set; }

        /// <summary>
        /// .expires date
        /// </summary>
        [JsonProperty(".expires")]
        public string Expires { get; set; }

        /// <summary>
        /// Parsed with DateTime.Parse on every read, using the current culture. Blank text gives
        /// null, and text that cannot be parsed throws FormatException.
        /// </summary>
        [JsonIgnore]
        public DateTime? ExpiryDate
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Expires))
                    return DateTime.Parse(Expires);

                return null;
            }
        }

        /// <summary>
        /// Uses the same parsing rules as ExpiryDate, applied to Issued.
        /// </summary>
        [JsonIgnore]
        public DateTime? IssuedDate
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Issued))
                    return DateTime.Parse(Issued);

                return null;
            }
        }
    }
}
