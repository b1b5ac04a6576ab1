/*
 * Hands over a symmetric key in encrypted form; the Required attribute makes validation reject a
 * null key.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;

namespace ZalriFen.Frontend.Shared.Modules.Session.Requests
{
    public class EstablishCommunicationRequest : RequestBase
    {
        [Required]
        public byte[] EncryptedSymmetricKey { get; set; }
    }
}
