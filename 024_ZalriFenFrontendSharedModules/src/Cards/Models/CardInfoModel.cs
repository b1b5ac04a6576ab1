/*
 * Abstract base holding the fields shared by CreditCardInfoModel and DebitCardInfoModel, which
 * both derive from it, so it is only instantiated through a subclass. It implements IListItem, so
 * any card object can be passed wherever that interface is expected. All members are plain
 * auto-properties with no validation or logic: until set, ExpiryDate is DateTime.MinValue, the
 * decimal costs are 0, the flags are false and the strings and BankAccount are null.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Models
{
    public abstract class CardInfoModel : IListItem
    {
        #region Properties
        public string Pan { get; set; }
        public int PanSequenceNumber { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string Name { get; set; }
        public CardType CardType { get; set; }
        public bool IsActive { get; set; }
        public CardState CardState { get; set; }
        public bool IsNewPinAddressVisible { get; set; }
        public BankAccountModel BankAccount { get; set; }
        public string Group { get; set; }
        public string Type { get; set; }
        public string SubType { get; set; }
        public bool IsLimitModifiable { get; set; }
        public bool IsCustomLimit { get; set; }
        public bool IsDetailsEnabled { get; set; }
        public string HashedIdOffice { get; set; }
        public bool IsRenewalCardEnabled { get; set; }
        public decimal CostsRenewalCard { get; set; }
        public bool IsRenewalPinEnabled { get; set; }
        public decimal CostsRenewalPin { get; set; }
        public string HashedId { get; set; }
        #endregion
    }
}
