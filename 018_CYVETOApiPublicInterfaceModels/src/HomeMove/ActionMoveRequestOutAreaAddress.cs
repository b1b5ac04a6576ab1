/*
 * Out-of-area address: the base address fields plus an optional customer name.
 */
using System.ComponentModel.DataAnnotations;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class ActionMoveRequestOutAreaAddress : Address
    {
        public ActionMoveRequestCustomerName CustomerName { get; set; }
    }
}
