/*
 * Registers a client installation. The installation Guid, device description and client identifier
 * are marked Required, while the client version is optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CYVETO.Api.PublicInterface.Models
{
    public class ClientInstallationRequest
    {
        [Required]
        public Guid InstallationId { get; set; }

        [Required]
        public string DeviceDescription { get; set; }

        [Required]
        public string ClientIdentifier { get; set; }

        public string ClientVersion { get; set; }
    }
}
