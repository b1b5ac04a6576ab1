/*
 * Wraps a tip settings reply: Status, StatusCode and Message strings plus a ResponseData block
 * with the tip settings. Each string starts empty and its setter turns null into an empty string,
 * so readers never see null for them.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TipAdjustmentResponse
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
        /// This is not initialized, so it stays null until assigned; check it before reading tip
        /// fields.
        /// </summary>
        public TipAdjustmentResponseData ResponseData { get; set; }
    }

    public class TipAdjustmentResponseData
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
        public bool IsTip1Active { get; set; }
        public bool IsTip2Active { get; set; }
        public bool IsTip3Active { get; set; }
        public string TipName1 { get; set; }
        public string TipName2 { get; set; }
        public string TipName3 { get; set; }
        public string LoggedInUserName { get; set; }
        /// <summary>
        /// Tip1Active through Tip3Active are separate from IsTip1Active through IsTip3Active, and
        /// setting one pair leaves the other pair unchanged.
        /// </summary>
        public bool Tip1Active { get; set; }
        public bool Tip2Active { get; set; }
        public bool Tip3Active { get; set; }
        /// <summary>
        /// UserId is an int, so it reads 0 when it is never set.
        /// </summary>
        public int UserId { get; set; }
    }

}
