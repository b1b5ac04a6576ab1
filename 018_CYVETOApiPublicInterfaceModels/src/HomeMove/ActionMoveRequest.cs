/*
 * Top-level home-move request. It holds contact details that attributes check, optional move-in
 * and move-out sections that carry their own validation, and a case identifier.
 */
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;
using CYVETO.Api.PublicInterface.Models.BaseModels;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class ActionMoveRequest : ValidatableObjectBase
    {
        /// <summary>
        /// EmailAddressAttribute lets null pass, so an email is optional here, but any value that
        /// is given must look like an address.
        /// </summary>
        [EmailAddress]
        public string EmailAddress { get; set; }

        [PhoneNumber(IsOptional = true)]
        public string MobileNumber { get; set; }

        [PhoneNumber(IsOptional = true)]
        public string HomeNumber { get; set; }

        public ActionMoveRequestMoveIn MoveIn { get; set; }

        public ActionMoveRequestMoveOut MoveOut { get; set; }
        
        public string CaseId { get; set; }
    }
}
