/*
 * This is the finish step of enabling instant payment: a required signature string plus an
 * AuthenticationMethod value.
 */
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment
{
    public class EnableInstantPaymentSignFinishRequest : RequestBase
    {
        [Required]
        public string Signature { get; set; }

        public AuthenticationMethod AuthenticationMethod { get; set; }
    }
}
