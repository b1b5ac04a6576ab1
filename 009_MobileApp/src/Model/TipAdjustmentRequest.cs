/*
 * Carries a merchant's tip settings: three integer tip values, each with its own name and active
 * flag, the overall allow, suggestion and active switches, and the acting user.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TipAdjustmentRequest
    {
        public string MerchantId { get; set; }
        public int Tip1 { get; set; }
        public int Tip2 { get; set; }
        public int Tip3 { get; set; }
        /// <summary>
        /// UserId is a string here but an int in TipAdjustmentResponseData, so copying it between
        /// the two needs a conversion.
        /// </summary>
        public string UserId { get; set; }
        public bool IsAllowTip { get; set; }
        public bool IsTipSuggestion { get; set; }
        public bool IsTipActive { get; set; }
        public bool IsTip1Active { get; set; }
        public bool IsTip2Active { get; set; }
        public bool IsTip3Active { get; set; }
        public string TipName1 { get; set; }
        public string TipName2 { get; set; }
        public string TipName3 { get; set; }
        public string TipOn { get; set; }
        public string TipEntry { get; set; }
        public string LoggedInUserName { get; set; }
        public int ParentUserId { get; set; }
    }
}
