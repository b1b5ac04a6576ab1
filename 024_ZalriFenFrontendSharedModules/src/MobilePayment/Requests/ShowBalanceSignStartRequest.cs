/*
 * Sign-start request listing card hashed ids and bank account numbers.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests
{
    public class ShowBalanceSignStartRequest : ScaSignStartRequestBase
    {
        /// <summary>
        /// DataAnnotations validation with Required rejects null but lets an empty list pass;
        /// BankAccountNumbers has no such check.
        /// </summary>
        [Required]
        public List<string> CardHashedIds { get; set; }
        public List<string> BankAccountNumbers { get; set; }
    }
}
