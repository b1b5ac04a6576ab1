/*
 * Asks to change tip collection and rounding for a user, with IsUpdateTip and the logged-in and
 * parent user attached.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TipProcessingRequest
    {
        public bool IsCollectTip { get; set; }
        public bool IsRoundedTip { get; set; }
        public string UserName { get; set; }
        public bool IsUpdateTip { get; set; }
        public string LoggedInUserName { get; set; }
        public int ParentUserId { get; set; }
    }
}
