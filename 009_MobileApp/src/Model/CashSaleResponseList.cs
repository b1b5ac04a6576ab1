/*
 * Wraps a single receipt in a status, a status code and a message. The three string setters
 * replace an assigned null with an empty string, so those getters return text. The payload has no
 * guard.
 */
namespace MobileApp.Model
{
    public class CashSaleResponseList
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

        /// <summary>
        /// Unlike CashSaleListResponse, the payload is a single CashReceiptResponseData, not a
        /// list, and it is null until assigned.
        /// </summary>
        public CashReceiptResponseData ResponseData { get; set; }
    }
}
