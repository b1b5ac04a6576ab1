/*
 * Pairs a status envelope, whose three strings never read back as null, with a list of
 * TotalSaleTransactionDashboardResponse items and three counters, and declares a flat transaction
 * record class alongside it. Null assigned to Status, StatusCode or Message becomes an empty
 * string, and the backing fields start empty. The list and counters are plain auto-properties, so
 * the list is null until assigned and the counters read 0 and false.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class SaleTransactionDashboardResponse
    {
        #region "Public Property"

        public string Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if (value == null)
                {
                    this._Status = string.Empty;
                }
                else
                {
                    this._Status = value;
                }
            }
        }

        public string StatusCode
        {
            get
            {
                return this._StatusCode;
            }
            set
            {
                if (value == null)
                {
                    this._StatusCode = string.Empty;
                }
                else
                {
                    this._StatusCode = value;
                }
            }
        }

        public string Message
        {
            get
            {
                return this._Message;
            }
            set
            {
                if (value == null)
                {
                    this._Message = string.Empty;
                }
                else
                {
                    this._Message = value;
                }
            }
        }

        /// <summary>
        /// No null guard, so iterate only after checking that a list was assigned.
        /// </summary>
        public List<TotalSaleTransactionDashboardResponse> ResponseData { get; set; }
        public int PacketCount { get; set; }
        public int RowCount { get; set; }
        public bool IsDataLeft { get; set; }

        #endregion

        #region "Private Variable"
        /// <summary>
        /// Initialized before the constructor body runs, though declared after the properties.
        /// </summary>
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        #endregion

        #region "Constructor"
        public SaleTransactionDashboardResponse()
        {
            //Blank Constructor.
        }
        #endregion
    }

    /// <summary>
    /// All fields are non-nullable, so an omitted amount reads as 0.0 and an omitted IssueDate or
    /// DueDate as DateTime.MinValue; absence cannot be told apart from a real zero.
    /// </summary>
    public class SaleTransactionDashboardResponseData
    {
        #region "Public Property"

        public string InvoiceNumber { get; set; }
        public string RecieptNumber { get; set; }
        public double TotalAmount { get; set; }
        public double SubTotalAmount { get; set; }
        public string PaymentStatus { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime DueDate { get; set; }
        public double TaxAmount { get; set; }
        /// <summary>
        /// Latitude and Longitude are strings, unlike the double amounts, so they need parsing
        /// before any numeric use.
        /// </summary>
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public double AmountTender { get; set; }
        public double TipAmount { get; set; }


        #endregion
    }
}
