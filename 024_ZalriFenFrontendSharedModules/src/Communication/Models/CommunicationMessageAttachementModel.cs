/*
 * Describes one attachment with numeric and hashed ids, MIME type, name, integer size and a
 * branding number. Its property names use the Attachement spelling, while the attachment responses
 * shown list CommunicationMessageAttachmentModel instead.
 */
namespace ZalriFen.Frontend.Shared.Modules.Communication.Models
{
    public class CommunicationMessageAttachementModel
    {            
        public int AttachementId { get; set; }
        public string MimeType { get; set; }
        public string AttachementName { get; set; }
        public int FileSize { get; set; }
        public int Branding { get; set; }
        
        /// <summary>
        /// Attachment hashedId
        /// </summary>
        public string AttachementHashedId { get; set; }

    }
}
