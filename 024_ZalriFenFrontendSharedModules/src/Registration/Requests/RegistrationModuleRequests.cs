/*
 * Two registration requests. The first sends AbonnementNr and an installation number with check
 * digit, both Required strings. The second sends only a registration type.
 */
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;
using QuaroNo.Request;
using System.ComponentModel.DataAnnotations;

namespace ZalriFen.Frontend.Shared.Modules.Registration.Requests
{
    public class PostRegistrationCodesRequest : RequestBase
    {
        [Required]
        public string AbonnementNr { get; set; }
        [Required]
        public string InstallationNumberWithCheckDigit { get; set; }
    }

    public class StartRegistrationRequest : RequestBase
    {
        public RegistrationType RegistrationType { get; set; }
    }
}
