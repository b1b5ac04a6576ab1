/*
 * Returns a list of transaction detail rows, each flagging its sale, refund and void kind, under
 * the null-to-empty status triple.
 */
using System.Collections.Generic;
using System.Web;

namespace MobileApp.Model
{
    public class TransactionDetailsDebitResponse
    {

        public string Status
        {
            get { return _Status; }
            set { _Status = value ?? string.Empty; }
        }

        private string _Status = string.Empty;

        public string StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value ?? string.Empty; }
        }

        private string _StatusCode = string.Empty;

        public string Message
        {
            get { return _Message; }
            set { _Message = value ?? string.Empty; }
        }

        private string _Message = string.Empty;
        /// <summary>
        /// This is not initialized, so it is null rather than empty until assigned.
        /// </summary>
        public List<TransactionDetailsDebitResponseData> ResponseData { get; set; }
    }

    public class TransactionDetailsDebitResponseData
    {
        public string TransactionType { get; set; }
        public string PaymentMode { get; set; }
        /// <summary>
        /// Pinfalg is a bool here, while TransactionRequest.PinFlag is an int.
        /// </summary>
        public bool Pinfalg { get; set; }
        /// <summary>
        /// TipAmount is a nullable decimal, so a missing tip reads null rather than 0, and it needs
        /// an explicit cast before it can combine with the double amounts in the other models.
        /// </summary>
        public decimal? TipAmount { get; set; }
        public bool IsCreditSale { get; set; }
        public bool IsRefundDebitSale { get; set; }
        public bool IsDebitVoidSale { get; set; }
        public bool IsDebitSale { get; set; }
        public bool IsRefundCreditSale { get; set; }
        public bool IsCreditVoidSale { get; set; }
        public bool IsVoid { get; set; }
        public string SystemTrace { get; set; }
        public int UserId { get; set; }
        public string TerminalId { get; set; }
    }
}
