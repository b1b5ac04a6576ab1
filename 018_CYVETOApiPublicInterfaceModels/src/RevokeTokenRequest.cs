/*
 * Token revocation requests. The base takes one customer reference and an optional client id, and
 * the variant takes several references in an array under the same member name.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace CYVETO.Api.PublicInterface.Models
{
    public class RevokeTokenRequest
    {
        [Required]
        public string CustomerReference { get; set; }

        public string ClientId { get; set; }
    }

    public class RevokeTokensRequest : RevokeTokenRequest
    {
        [Required]
        public string[] CustomerReference { get; set; }
    }
}
