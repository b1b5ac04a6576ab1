/*
 * Row of API transaction history with an integer TransactionID and SystemTrace, optional double
 * amount, total and tax values, card and payment strings, a device serial and a required UserID.
 * Unlike the ACH row, amounts are numeric and UserID cannot be null, so code that handles both row
 * types must convert between these forms.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class GetAPITransactionHistory_Result
    {
        public string ResponseCode { get; set; }
        public int TransactionID { get; set; }
        public Nullable<double> TransactionAmount { get; set; }
        public Nullable<System.DateTime> TransactionDateTime { get; set; }
        public string TransactionType { get; set; }
        public int SystemTrace { get; set; }
        public string ApprovedOrDeclinedMessage { get; set; }
        public string AuthCode { get; set; }
        public Nullable<int> IVULotoID { get; set; }
        public string CardNumber { get; set; }
        public string CardIssuer { get; set; }
        public string ActualCardIssuer { get; set; }
        public string PaymentMode { get; set; }
        public Nullable<double> Total { get; set; }
        public Nullable<double> SalesTax { get; set; }
        public Nullable<double> MuncipalTax { get; set; }
        public string DeviceSerialNo { get; set; }
        public int UserID { get; set; }
    }
}
