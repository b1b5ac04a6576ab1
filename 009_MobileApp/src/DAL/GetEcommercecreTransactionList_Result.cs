/*
 * Transaction list row with integer transaction id, user id and system trace. It also holds email,
 * card and terminal text, an optional timestamp and total, and strings for payment mode, reference
 * number and Level2Tax. IsVoidedRefunded is text rather than a flag.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class GetEcommercecreTransactionList_Result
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
        public string IsVoidedRefunded { get; set; }
    }
}
