/*
 * Returns the announcements as AnnouncementModel entries, each with its own target, under a
 * GeneralResultCode result, with no separate message field.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    public class GetAnnouncementsResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// List of announcements
        /// </summary>
        public List<AnnouncementModel> Announcements { get; set; }
    }
}
