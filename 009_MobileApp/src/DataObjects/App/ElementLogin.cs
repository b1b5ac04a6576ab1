/*
 * Login element whose flags switch the sign-in options, user registration and a privilege token on
 * or off. It also selects which registration fields are requested and holds a token placeholder
 * and a conditions link.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementLogin : ElementBase
    {
        [JsonProperty("elg_fle")]
        public bool FacebookLoginEnabled { get; set; }

        [JsonProperty("elg_gle")]
        public bool GoogleLoginEnabled { get; set; }

        [JsonProperty("elg_ure")]
        public bool UserRegistrationEnabled { get; set; }

        [JsonProperty("elg_pte")]
        public bool PrivilegeTokenEnabled { get; set; }

        [JsonProperty("elg_ptp")]
        public string PrivilegeTokenPlaceholder { get; set; }

        /// <summary>
        /// These five flags each switch on one registration field. A missing key reads as false, so
        /// a field stays off unless the payload enables it.
        /// </summary>
        [JsonProperty("elg_rse")]
        public bool RegistrationSexEnabled { get; set; }

        [JsonProperty("elg_rne")]
        public bool RegistrationNameEnabled { get; set; }

        [JsonProperty("elg_rbe")]
        public bool RegistrationBirthdateEnabled { get; set; }

        [JsonProperty("elg_rpe")]
        public bool RegistrationPhoneEnabled { get; set; }

        [JsonProperty("elg_rae")]
        public bool RegistrationAddressEnabled { get; set; }

        [JsonProperty("elg_gcl")]
        public string GeneralConditionsLink { get; set; }
    }
}
