/*
 * Holds a list of subscriptions, sharing the status, status code and message pattern of
 * SubscriptionDetailsResponse but carrying a List of SubscriptionDetailsListResponseData.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class SubscriptionListResponse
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
                // Null becomes string.Empty, so instance calls such as Status.Equals never run on
                // a null reference.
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
        /// The list is not created here; it is null until assigned, and an assigned list may also
        /// be empty, so callers should handle both before iterating.
        /// </summary>
        public List<SubscriptionDetailsListResponseData> ResponseData { get; set; }
    }
}
