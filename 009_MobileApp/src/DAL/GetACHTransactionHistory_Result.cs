/*
 * Row of ACH transaction history in which every field is a string except the optional timestamp
 * and the optional UserID. Unlike the API history row, the amount and transaction id here are
 * text.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class GetACHTransactionHistory_Result
    {
        public string ResponseCode { get; set; }
        public string TransactionID { get; set; }
        public string TransactionAmount { get; set; }
        public Nullable<System.DateTime> TransactionDateTime { get; set; }
        public string TransactionType { get; set; }
        public string ApprovedOrDeclinedMessage { get; set; }
        public string AuthCode { get; set; }
        public string CardNumber { get; set; }
        public string PaymentMode { get; set; }
        public Nullable<int> UserID { get; set; }
    }
}
