/*
 * Existing-customer reference for a move-in. The file also holds move-in variants of the in-area
 * and out-of-area addresses that add an owner-occupier flag.
 */
using CYVETO.Api.PublicInterface.CustomDataAnnotations;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class ActionMoveRequestMoveInExistingCustomer
    {
        [CustomerReference(true)]
        public string CustomerReference { get; set; }
    }

    /// <summary>
    /// Inherits the address lines, the postcode rule and the customer name from the out-of-area
    /// address.
    /// </summary>
    public class ActionMoveRequestMoveInOutAreaAddress : ActionMoveRequestOutAreaAddress
    {
        public bool IsOwnerOccupier { get; set; }
    }

    public class ActionMoveRequestMoveInInAreaAddress : ActionMoveRequestInAreaAddress
    {
        public bool IsOwnerOccupier { get; set; }
    }
}
