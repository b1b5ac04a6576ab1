/*
 * Holds a single subscription: status, status code and message strings that never read back as
 * null, plus one SubscriptionDetailsListResponseData in ResponseData.
 */
namespace MobileApp.Model
{
    public class SubscriptionDetailsResponse
    {
        string _Status = string.Empty;
        string _StatusCode = string.Empty;
        string _Message = string.Empty;
        
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                // Null is replaced by string.Empty and any other value, empty text included, is
                // stored as given; StatusCode follows the same rule and holds its code as text
                // rather than a number.
                if (value == null)
                {
                    _Status = string.Empty;
                }
                else
                {
                    _Status = value;
                }
            }
        }
        public string StatusCode
        {
            get
            {
                return _StatusCode;
            }
            set
            {
                if (value == null)
                {
                    _StatusCode = string.Empty;
                }
                else
                {
                    _StatusCode = value;
                }
            }
        }
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                if (value == null)
                {
                    _Message = string.Empty;
                }
                else
                {
                    _Message = value;
                }
            }
        }
        /// <summary>
        /// No default or null guard, so ResponseData is null until assigned and must be checked
        /// before its fields are read.
        /// </summary>
        public SubscriptionDetailsListResponseData ResponseData { get; set; }
    }
}
