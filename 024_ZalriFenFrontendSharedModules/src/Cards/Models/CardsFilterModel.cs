/*
 * Filter criteria for card queries, carried by GetAllCardsRequest. Every criterion is nullable or
 * a reference type, so each can be left as null instead of being forced to 0 or false.
 */
using System;
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Models
{
    public class CardsFilterModel
    {
        #region Properties
        public string Ref { get; set; }
        public string Pan { get; set; }
        public int? PanSequenceNumber { get; set; }
        public string BankAccountNumber { get; set; }
        public IEnumerable<CardType> CardTypes { get; set; }
        public bool? IsActive { get; set; }
        /// <summary>
        /// The lower and upper expiry limits are independent; nothing here checks that one precedes
        /// the other.
        /// </summary>
        public DateTime? ExpiryDateLowerLimit { get; set; }
        public DateTime? ExpiryDateUpperLimit { get; set; }
        #endregion
    }
}
