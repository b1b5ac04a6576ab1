/*
 * In-area address identified by a property reference, with an optional customer name. It is used
 * for billing and final billing.
 */
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class ActionMoveRequestInAreaAddress
    {
        [PropertyReference(false)]
        public string PropertyReference { get; set; }

        public ActionMoveRequestCustomerName CustomerName { get; set; }
    }
}
