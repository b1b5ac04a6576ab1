/*
 * Finishing step of modifying a direct debit: the signature, which the Required attribute makes
 * mandatory for validation, and the authentication method used.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Requests
{
    public class ModifyDirectDebitSignFinishRequest : RequestBase
    {
        [Required]
        public string Signature { get; set; }

        public AuthenticationMethod AuthenticationMethod { get; set; }
    }
}
