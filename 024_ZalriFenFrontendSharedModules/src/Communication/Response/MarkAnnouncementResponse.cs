using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    /// <summary>
    /// Response for marking an announcement
    /// </summary>
    /// <seealso cref="QuaroNo.Response.ResponseBase{QuaroNo.Response.GeneralResultCode}" />
    public class MarkAnnouncementResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Optional user-facing message returned after the announcement action was applied.
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
