/*
 * Holds a Facebook user profile read by Json.NET, mapping the provider's snake_case field names
 * onto the shared external-login account shape and deriving a numeric gender from the gender text.
 */
using Newtonsoft.Json;

namespace MobileApp.Common
{
    public class FacebookAccount : IExternalLoginAccount
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        [JsonProperty(PropertyName = "first_name")]
        public string FirstName { get; set; }
        [JsonProperty(PropertyName = "last_name")]
        public string LastName { get; set; }
        [JsonProperty(PropertyName = "gender")]
        public string GenderText { get; set; }
        /// <summary>
        /// The match is exact and case-sensitive: "male" gives 1, "female" gives 2, and any other
        /// text, including null or "Male", gives null.
        /// </summary>
        public int? Gender
        {
            get
            {
                if (GenderText == "male")
                {
                    return 1;
                }
                else if (GenderText == "female")
                {
                    return 2;
                }
                else
                {
                    return null;
                }
            }
        }
        [JsonProperty(PropertyName = "birthday")]
        public string Birthday { get; set; }

        /// <summary>
        /// These have no JsonProperty attribute, so Json.NET binds them only by their own property
        /// names; they stay null unless the JSON carries such names or a caller sets them.
        /// </summary>
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string PhoneNumber { get; set; }
        public string Department { get; set; }
        public string Country { get; set; }
        public string Pseudo { get; set; }
    }
}
