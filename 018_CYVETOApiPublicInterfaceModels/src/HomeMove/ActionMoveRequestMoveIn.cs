/*
 * Move-in details: occupation date, ownership, target property and occupier count. It also carries
 * a new or existing customer, an opening meter reading, a billing address, special needs and a
 * contact nominee. Nested objects carry their own attribute and Validate checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;
using CYVETO.Api.PublicInterface.Models.BaseModels;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class ActionMoveRequestMoveIn : ValidatableObjectBase
    {
        [RequiredDate]
        public DateTime OccupationDate { get; set; }

        [Required]
        public bool IsOwner { get; set; }

        [PropertyReference(true)]
        public string PropertyReference { get; set; }

        public int NumberOfOccupiers { get; set; }

        /// <summary>
        /// NewCustomer and ExistingCustomer are separate optional members, and no member of this
        /// class checks which of them is present.
        /// </summary>
        public ActionMoveRequestMoveInNewCustomer NewCustomer { get; set; }

        public ActionMoveRequestMoveInExistingCustomer ExistingCustomer { get; set; }

        public ActionMoveRequestMeterReading MoveInReading { get; set; }

        /// <summary>
        /// DateOfBirth is nullable, so the attribute sees null when the field is omitted.
        /// </summary>
        [DateOfBirth]
        public DateTime? DateOfBirth { get; set; }

        public ActionMoveRequestBillingAddress BillingAddress { get; set; }

        public IEnumerable<string> SpecialNeeds { get; set; }

        public string ContactNominee { get; set; }
    }
}
