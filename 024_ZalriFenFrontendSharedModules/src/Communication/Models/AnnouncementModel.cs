using ZalriFen.Frontend.Shared.Modules.Communication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Interfaces;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Models
{
    /// <summary>
    /// An announcement model
    /// </summary>
    public class AnnouncementModel
    {
        /// <summary>
        /// Gets or sets the hashed id.
        /// </summary>
        /// <value>
        /// The hashed id.
        /// </value>
        public string HashedId { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public CommunicationMessageStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }
        /// <summary>
        /// Gets or sets the teaser, will be shown in the announcement
        /// </summary>
        /// <value>
        /// The teaser.
        /// </value>
        public string Teaser { get; set; }

        /// <summary>
        /// Gets or sets the full content, will be shown in the popup.
        /// </summary>
        /// <value>
        /// The full content.
        /// </value>
        public string FullContent { get; set; }
        /// <summary>
        /// Gets or sets the background color hexadecimal.
        /// </summary>
        /// <value>
        /// The background color hexadecimal.
        /// </value>
        public string BackgroundColorHex { get; set; }
        /// <summary>
        /// Gets or sets the background image URL, will be full URL
        /// </summary>
        /// <value>
        /// The background image URL.
        /// </value>
        public string BackgroundImageUrl { get; set; }

        /// <summary>
        /// Gets or sets the text color hexadecimal.
        /// </summary>
        /// <value>
        /// The text color hexadecimal.
        /// </value>
        public string TextColorHex { get; set; }

        /// <summary>
        /// Gets or sets the target of the announcement.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        public IAnnouncementTarget Target { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is removable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is removable; otherwise, <c>false</c>.
        /// </value>
        public bool IsRemovable { get; set; }
    }

    /// <summary>
    /// Announcements Target page
    /// </summary>
    /// <seealso cref="ZalriFen.Frontend.Shared.Modules.Communication.Interfaces.IAnnouncementTarget" />
    public class AnnouncementTargetPage : IAnnouncementTarget
    {
        /// <summary>
        /// Gets or sets the page.
        /// </summary>
        /// <value>
        /// The page.
        /// </value>
        public string Page { get; set; }
        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>
        /// The parameters.
        /// </value>
        public string Parameters { get; set; }
    }

    /// <summary>
    /// Announcements Target URL
    /// </summary>
    /// <seealso cref="ZalriFen.Frontend.Shared.Modules.Communication.Interfaces.IAnnouncementTarget" />
    public class AnnouncementTargetUrl : IAnnouncementTarget
    {
        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>
        /// The URL.
        /// </value>
        public string Url { get; set; }
    }
}
