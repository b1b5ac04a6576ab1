/*
 * Holds one transaction's invoice, receipt, amounts, payment status, location and reason. Each
 * string property starts empty and turns null into an empty string, so none reads null; the
 * amounts are plain doubles.
 */
using System;
using System.Web;

namespace MobileApp.Model
{
    public class TransactionResponseData
    {
        /// <summary>
        /// IssueDate is a string while DueDate is a DateTime, so comparing them means parsing
        /// IssueDate first.
        /// </summary>
        public string IssueDate
        {
            get { return _IssueDate; }
            set { _IssueDate = value ?? string.Empty; }
        }

        private string _IssueDate = string.Empty;

        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set { _InvoiceNumber = value ?? string.Empty; }
        }

        private string _InvoiceNumber = string.Empty;

        public string ReceiptNumber
        {
            get { return _ReceiptNumber; }
            set { _ReceiptNumber = value ?? string.Empty; }
        }

        private string _ReceiptNumber = string.Empty;

        public double TotalAmount { get; set; }
        public double SubTotalAmount { get; set; }

        public string PaymentStatus
        {
            get { return _PaymentStatus; }
            set { _PaymentStatus = value ?? string.Empty; }
        }

        private string _PaymentStatus = string.Empty;

        /// <summary>
        /// DueDate is not nullable, so when it is never set it reads DateTime.MinValue rather than
        /// a missing value.
        /// </summary>
        public DateTime DueDate { get; set; }
        public double TaxAmount { get; set; }

        /// <summary>
        /// Latitude and Longitude are strings, so any distance math needs parsing, and an unset
        /// coordinate reads empty, not 0.
        /// </summary>
        public string Latitude
        {
            get { return _Latitude; }
            set { _Latitude = value ?? string.Empty; }
        }

        private string _Latitude = string.Empty;

        public string Longitude
        {
            get { return _Longitude; }
            set { _Longitude = value ?? string.Empty; }
        }

        private string _Longitude = string.Empty;

        /// <summary>
        /// AmountTender and TipAmount default to 0 like the other doubles, so a zero tip and an
        /// unset tip look the same.
        /// </summary>
        public double AmountTender { get; set; }
        public double TipAmount { get; set; }

        public string Reason
        {
            get { return _Reason; }
            set { _Reason = value ?? string.Empty; }
        }

        private string _Reason = string.Empty;

        public string PaymentMode
        {
            get { return _PaymentMode; }
            set { _PaymentMode = value ?? string.Empty; }
        }

        private string _PaymentMode = string.Empty;
    }
}
