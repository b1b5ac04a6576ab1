/*
 * Answers the supported check: whether access is allowed, an app store URL, support info, a list
 * of announcements and the server status. Announcements and ServerStatus refer to their types by
 * full namespace instead of a using directive.
 */
using System.Collections.Generic;
using QuaroNo.Mobile;
using QuaroNo.Mobile.Update;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Session.Responses
{
    public class CheckSupportedResponse : ResponseBase<GeneralResultCode>
    {
        public bool AllowAccess { get; set; }
        public string AppStoreUrl { get; set; }
        public SupportInfo SupportInfo { get; set; }
        public List<ZalriFen.Frontend.Shared.Modules.Communication.Models.AnnouncementModel> Announcements { get; set; }
        public ZalriFen.Frontend.Shared.Modules.Session.Enums.ServerStatus ServerStatus { get; set; }
    }
}
