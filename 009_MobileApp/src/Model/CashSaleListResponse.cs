/*
 * Wraps one page of sale rows with a status, a status code and a message. Those three setters turn
 * an assigned null into an empty string. ResponseData is a list that stays null until set.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class CashSaleListResponse
    {
        private string _Status = string.Empty;
        public string Status
        {
            get { return _Status; }
            set
            {
                if (value == null)
                {
                    _Status = string.Empty;
                    return;
                }
                _Status = value;
            }
        }

        private string _StatusCode = string.Empty;
        public string StatusCode
        {
            get { return _StatusCode; }
            set
            {
                if (value == null)
                {
                    _StatusCode = string.Empty;
                    return;
                }
                _StatusCode = value;
            }
        }

        private string _Message = string.Empty;
        public string Message
        {
            get { return _Message; }
            set
            {
                if (value == null)
                {
                    _Message = string.Empty;
                    return;
                }
                _Message = value;
            }
        }

        public List<CashSaleResponse> ResponseData { get; set; }
        /// <summary>
        /// PacketCount, RowCount and IsDataLeft carry paging values as supplied. IsDataLeft is not
        /// computed from the list length, so code deciding whether to fetch another page reads the
        /// flag, not ResponseData.Count.
        /// </summary>
        public int PacketCount { get; set; }
        public int RowCount { get; set; }
        public bool IsDataLeft { get; set; }
    }
}
