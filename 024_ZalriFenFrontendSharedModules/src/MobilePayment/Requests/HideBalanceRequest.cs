/*
 * Request listing card hashed ids; Required makes validation reject a null list, but an empty list
 * still passes.
 */
using QuaroNo.Request;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests
{
    public class HideBalanceRequest : RequestBase
    {
        [Required()]
        public List<string> CardHashedIds { get; set; }
    }
}
