/*
 * Request that sends a registration type and a registration info model. The info is marked
 * Required, which applies where DataAnnotations validation runs.
 */
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;
using ZalriFen.Frontend.Shared.Modules.Registration.Models;
using QuaroNo.Request;
using System.ComponentModel.DataAnnotations;

namespace ZalriFen.Frontend.Shared.Modules.Registration.Requests
{
    public class PostPasswordRequest : RequestBase
    {
        public RegistrationType RegistrationType { get; set; }

        [Required]
        public RegistrationInfoModel RegistrationInfo { get; set; }
    }
}
