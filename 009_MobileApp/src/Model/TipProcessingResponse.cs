/*
 * Wraps a tip processing reply: the null-to-empty status triple plus a TipResponseDetail that
 * echoes the collect and rounding flags.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TipProcessingResponse
    {

        public string Status
        {
            get { return _Status; }
            set { _Status = value ?? string.Empty; }
        }

        private string _Status = string.Empty;

        public string StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value ?? string.Empty; }
        }

        private string _StatusCode = string.Empty;

        public string Message
        {
            get { return _Message; }
            set { _Message = value ?? string.Empty; }
        }

        private string _Message = string.Empty;
        /// <summary>
        /// This is left null until it is assigned, unlike the status strings, which start empty.
        /// </summary>
        public TipResponseDetail ResponseData { get; set; }
    }

    public class TipResponseDetail
    {
        public bool IsCollectTip { get; set; }
        public bool IsRoundedTip { get; set; }
        /// <summary>
        /// IsSyncing has no counterpart in TipProcessingRequest.
        /// </summary>
        public bool IsSyncing { get; set; }
    }
}
