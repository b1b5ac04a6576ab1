using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Request
{
    /// <summary>
    /// Mark announcement request
    /// </summary>
    /// <seealso cref="QuaroNo.Request.RequestBase" />
    public class MarkAnnouncementRequest : RequestBase
    {
        /// <summary>
        /// Gets or sets the hashed id.
        /// </summary>
        /// <value>
        /// The hashed id.
        /// </value>
        public string HashedId { get; set; }

        /// <summary>
        /// Gets or sets the announcement action.
        /// </summary>
        /// <value>
        /// The announcement action.
        /// </value>
        public AnnouncementActionType AnnouncementAction { get; set; }
    }
}
