/*
 * Holds the result of a syncing call: status, status code and message strings that never read back
 * as null, plus a SyncingResponseData holding one IsSyncing flag.
 */
namespace MobileApp.Model
{
    public class SyncingResponse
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
                // A null value is stored as string.Empty, the same rule StatusCode and Message
                // use.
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
        /// No null guard; it stays null until assigned, so reading ResponseData.IsSyncing needs a
        /// null check first.
        /// </summary>
        public SyncingResponseData ResponseData { get; set; }
    }

    public class SyncingResponseData
    {
        /// <summary>
        /// Defaults to false when the object is created without a value.
        /// </summary>
        public bool IsSyncing { get; set; }
    }
}
