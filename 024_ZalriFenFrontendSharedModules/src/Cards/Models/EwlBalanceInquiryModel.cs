/*
 * Card balance figures as four decimal amounts (processed, reserved, available and user limit)
 * plus two pending limit-update flags, with no logic.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Models
{
    public class EwlBalanceInquiryModel
    {
        #region Properties
        public decimal ExpensesProcessed { get; set; }
        public decimal ExpensesReserved { get; set; }
        public decimal AvailableBalance { get; set; }
        public decimal UserLimit { get; set; }
        public bool IsCreditCardTemporaryLimitUpdatePending { get; set; }
        public bool IsCreditCardPermanentLimitUpdatePending { get; set; }
        #endregion
    }
}
