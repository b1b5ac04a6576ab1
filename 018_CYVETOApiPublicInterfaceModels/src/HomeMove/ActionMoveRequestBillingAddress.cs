/*
 * Billing address for a move-in. It either reuses the supply address or gives an in-area or
 * out-of-area address, and its Validate method enforces that choice.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class ActionMoveRequestBillingAddress : IValidatableObject
    {
        public bool? IsSameAsSupplyAddress { get; set; }

        public ActionMoveRequestInAreaAddress InsideArea { get; set; }

        public ActionMoveRequestOutAreaAddress OutsideArea { get; set; }
        
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Fails only when IsSameAsSupplyAddress is not true and both areas are null. For
            // example, null with no areas fails, while true with no areas passes.
            if ((this.IsSameAsSupplyAddress == null || !(bool)this.IsSameAsSupplyAddress) && InsideArea == null &&
                OutsideArea == null)
            {
                yield return new ValidationResult("Either 'InsideArea' or 'OutsideArea' is required");
            }
        }
    }
}
