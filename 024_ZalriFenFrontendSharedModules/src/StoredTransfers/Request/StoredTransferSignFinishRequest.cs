/*
 * Finish step of the non-SCA stored-transfer signing. It carries the signature string, which is
 * marked Required, and the authentication method, and follows the start step in
 * StoredTransferSignStartRequest.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request
{
    public class StoredTransferSignFinishRequest : RequestBase
    {
        [Required]
        public string Signature { get; set; }

        public AuthenticationMethod AuthenticationMethod { get; set; }
    }
}
