/*
 * Returns a credit card's balance inquiry and transaction inquiry together, with a withdrawal-data
 * timestamp and separate messages for the detail and expenses parts.
 */
using System;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class GetCreditCardBalanceAndTransactionResponse : ResponseBase<GeneralResultCode> {

    public EwlBalanceInquiryModel BalanceInquiry { get; set; }   
    public EwlTransactionsInquiryModel TransactionsInquiry { get; set; }
    public DateTime TimeWithrawalData { get; set; }
    public MessageModel MessageDetail { get; set; }
    public MessageModel MessageExpenses { get; set; }
    /// <summary>
    /// Marked obsolete; as its message says, the pending state now lives per limit type on
    /// EwlBalanceInquiryModel.
    /// </summary>
    [Obsolete("Use IsCreditCardTemporaryLimitUpdatePending or IsCreditCardPermanentLimitUpdatePending in EwlBalanceInquiryModel")]
    public bool IsLimitUpdatePending { get; set; }
  }
}
