/*
 * Carries the same fields as GetEcommercecreTransactionList_Result plus a TransactionType string.
 * The two are unrelated types, so values must be copied field by field to move from one to the
 * other.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class GetEcommercecreTransactionList_Test_Result
    {
        public int TransactionID { get; set; }
        public string EMailId { get; set; }
        public string CardNumber { get; set; }
        public int UserId { get; set; }
        public Nullable<System.DateTime> TransactionDateTime { get; set; }
        public string TerminalID { get; set; }
        public int SystemTrace { get; set; }
        public Nullable<double> Total { get; set; }
        public string PaymentMode { get; set; }
        public string CustomerReferenceNumber { get; set; }
        public string Level2Tax { get; set; }
        public string TransactionType { get; set; }
        public string IsVoidedRefunded { get; set; }
    }
}
