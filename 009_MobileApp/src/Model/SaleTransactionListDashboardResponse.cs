/*
 * Status envelope around a list of TransactionResponseData items plus three counters. The string
 * setters swap null for empty and the backing fields start empty, so Status, StatusCode and
 * Message never read back as null. ResponseData, PacketCount, RowCount and IsDataLeft are plain
 * auto-properties: the list is null until assigned and the others default to 0 and false.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class SaleTransactionListDashboardResponse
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
        /// Unguarded, so check for null before iterating.
        /// </summary>
        public List<TransactionResponseData> ResponseData { get; set; }
        public int PacketCount { get; set; }
        public int RowCount { get; set; }
        public bool IsDataLeft { get; set; }

        #endregion

        #region "Private Variable"
        /// <summary>
        /// These initializers run before the empty constructor body, so the getters start with
        /// empty strings.
        /// </summary>
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        #endregion

        #region "Constructor"
        public SaleTransactionListDashboardResponse()
        {
            //Blank Constructor.
        }
        #endregion
    }
}
