/*
 * Extends SignStartRequestBase with the card number, a decimal temporary limit and its From and
 * Till dates; nothing here checks that From precedes Till.
 */
using System;
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class ModifyCreditCardTemporaryLimitSignStartRequest: SignStartRequestBase
    {
        public string CardNumber { get; set; }
        public decimal TemporaryUsageLimit { get; set; }
        public DateTime TemporaryUsageLimitDateFrom { get; set; }
        public DateTime TemporaryUsageLimitDateTill { get; set; }
    }
}
