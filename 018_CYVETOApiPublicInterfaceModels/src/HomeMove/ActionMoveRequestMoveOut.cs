/*
 * Move-out details: the vacation date, the property being left, a closing meter reading, and the
 * final billing address, given as either an out-of-area or an in-area address.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;
using CYVETO.Api.PublicInterface.Models.BaseModels;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class ActionMoveRequestMoveOut : ValidatableObjectBase
    {
        [RequiredDate]
        public DateTime VacationDate { get; set; }
        
        [PropertyReference(false)]
        public string PropertyReference { get; set; }

        /// <summary>
        /// The two final-billing fields are independent, and nothing in this class requires either
        /// of them.
        /// </summary>
        public ActionMoveRequestOutAreaAddress FinalBillingAddressOutArea { get; set; }

        public ActionMoveRequestInAreaAddress FinalBillingAddressInArea { get; set; }

        public ActionMoveRequestMeterReading MoveOutReading { get; set; }
    }

}
