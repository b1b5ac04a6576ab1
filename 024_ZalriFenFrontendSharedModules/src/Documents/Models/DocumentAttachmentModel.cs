/*
 * Metadata for one document attachment: its id, MIME type, name and size stored as an int.
 */
namespace ZalriFen.Frontend.Shared.Modules.Documents.Models
{
    public class DocumentAttachmentModel
    {
        public string HashedId { get; set; }

        public string MimeType { get; set; }

        public string Name { get; set; }

        public int FileSize { get; set; }
    }
}
