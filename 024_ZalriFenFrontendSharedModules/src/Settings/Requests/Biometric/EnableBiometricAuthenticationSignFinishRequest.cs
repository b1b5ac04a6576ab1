/*
 * This is the finish step of enabling biometric authentication: a required signature string plus
 * an AuthenticationMethod value.
 */
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Biometric
{
    public class EnableBiometricAuthenticationSignFinishRequest : RequestBase
    {
        [Required]
        public string Signature { get; set; }

        public AuthenticationMethod AuthenticationMethod { get; set; }
    }
}
