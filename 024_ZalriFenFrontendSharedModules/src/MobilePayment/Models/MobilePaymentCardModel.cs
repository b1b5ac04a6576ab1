/*
 * A payment card with a hashed id, a name, a MaskedPan, a CardType, a favourite flag and its
 * linked MobilePaymentBankAccountModel.
 */
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Models
{
    public class MobilePaymentCardModel
    {
        public string HashedId { get; set; }
        public string CardName { get; set; }
        public string MaskedPan { get; set; }
        public CardType CardType { get; set; }
        public bool IsFavorite { get; set; }
        public MobilePaymentBankAccountModel BankAccount { get; set; }
    }
}
