/*
 * Wraps a tip detail reply with the same null-to-empty Status, StatusCode and Message strings as
 * the other response classes.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TipDetailResponse
    {
        private string _Status = string.Empty;

        public string Status
        {
            get { return _Status; }
            set { _Status = value ?? string.Empty; }
        }

        private string _StatusCode = string.Empty;

        public string StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value ?? string.Empty; }
        }

        private string _Message = string.Empty;

        public string Message
        {
            get { return _Message; }
            set { _Message = value ?? string.Empty; }
        }

        /// <summary>
        /// This is typed as TipAdjustmentResponseData, not TipDetailResponseData, so callers read
        /// the adjustment shape, including its per-tip active flags and UserId.
        /// </summary>
        public TipAdjustmentResponseData ResponseData { get; set; }
    }

    /// <summary>
    /// This is a narrower tip shape with no per-tip active flags and no UserId, and ResponseData
    /// above does not use this type.
    /// </summary>
    public class TipDetailResponseData
    {
        public string MerchantId { get; set; }
        public int Tip1 { get; set; }
        public int Tip2 { get; set; }
        public int Tip3 { get; set; }
        public bool IsAllowTip { get; set; }
        public bool IsTipSuggestion { get; set; }
        public string TipOn { get; set; }
        public string TipEntry { get; set; }
        public bool IsTipActive { get; set; }
        public string TipName1 { get; set; }
        public string TipName2 { get; set; }
        public string TipName3 { get; set; }
        public string LoggedInUserName { get; set; }


    }
}
