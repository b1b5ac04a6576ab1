/*
 * Describes one message attachment with numeric and hashed ids, MIME type, name, integer size and
 * branding. GetCommunicationMessageAttachmentsResponse and the document messages response hold
 * lists of this type.
 */
namespace ZalriFen.Frontend.Shared.Modules.Communication.Models
{
    public class CommunicationMessageAttachmentModel
    {            
        public int AttachmentId { get; set; }
        public string MimeType { get; set; }
        public string AttachmentName { get; set; }
        public int FileSize { get; set; }
        public int Branding { get; set; }
        
        /// <summary>
        /// Attachment hashedId
        /// </summary>
        public string AttachmentHashedId { get; set; }
    }
}
