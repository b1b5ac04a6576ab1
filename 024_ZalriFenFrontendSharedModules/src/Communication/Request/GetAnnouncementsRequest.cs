using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Request
{
    /// <summary>
    /// Request to load the announcements
    /// </summary>
    /// <seealso cref="QuaroNo.Request.RequestBase" />
    public class GetAnnouncementsRequest : RequestBase
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is onboarding supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is onboarding supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnboardingSupported { get; set; }

        /// <summary>
        /// Gets or sets the display page.
        /// </summary>
        /// <value>
        /// The display page.
        /// </value>
        public AnnouncementDisplayPage DisplayPage { get; set; }
    }
}
