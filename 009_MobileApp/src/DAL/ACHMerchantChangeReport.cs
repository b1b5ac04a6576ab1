/*
 * Holds one row of an ACH merchant change report: check and funding status, bank and check
 * numbers, the amount and related dates. It has no behavior of its own.
 */
namespace MobileApp.DAL
{
    using System;

    public class ACHMerchantChangeReport
    {
        public int ReportID { get; set; }
        /// <summary>
        /// All dates here are nullable, so a row with no batch or deposit yet keeps null rather
        /// than DateTime.MinValue.
        /// </summary>
        public Nullable<System.DateTime> TransDate { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<System.DateTime> BatchDate { get; set; }

        public string Location { get; set; }
        public string Terminal { get; set; }
        public string CheckStatus { get; set; }
        public string FundingStatus { get; set; }
        public string AuthNumber { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
        public string CheckNumber { get; set; }
        public Nullable<double> Amount { get; set; }
        public Nullable<System.DateTime> DepositDate { get; set; }
        /// <summary>
        /// String identifier kept apart from the integer ReportID key; this class derives neither
        /// one from the other.
        /// </summary>
        public string ID { get; set; }
        public string CheckWriter { get; set; }
        public string DLNumber { get; set; }
        public string DLState { get; set; }
        public string Merchant { get; set; }
        public string Custom1 { get; set; }
        public string Custom2 { get; set; }
        public string Custom3 { get; set; }
        public string Custom4 { get; set; }
        public string CrossrefID { get; set; }
        public string LastReturnCode { get; set; }
        public bool IsUpdated { get; set; }
    }
}
