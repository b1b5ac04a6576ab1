/*
 * Holds a Google user profile read by Json.NET, binding given_name and family_name to the shared
 * first and last name fields and deriving a numeric gender from the gender text.
 */
using Newtonsoft.Json;

namespace MobileApp.Common
{
    public class GoogleAccount : IExternalLoginAccount
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        [JsonProperty(PropertyName = "given_name")]
        public string FirstName { get; set; }
        [JsonProperty(PropertyName = "family_name")]
        public string LastName { get; set; }
        [JsonProperty(PropertyName = "gender")]
        public string GenderText { get; set; }
        /// <summary>
        /// Same mapping as in FacebookAccount: exactly "male" is 1, exactly "female" is 2, and
        /// anything else, null included, is null.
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
        /// <summary>
        /// Unlike in FacebookAccount, Birthday has no JsonProperty here, so like the fields below
        /// it is bound only by its own name.
        /// </summary>
        public string Birthday { get; set; }

        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string PhoneNumber { get; set; }
        public string Department { get; set; }
        public string Country { get; set; }
        public string Pseudo { get; set; }
    }
}
